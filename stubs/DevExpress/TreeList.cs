// Stand-in for the DevExpress tree list (commercial, not served here): the nodes as rows of a plain HTML table, indented by level.
//
// The rows come from DataSourceID (or DataSource); KeyFieldName and ParentFieldName make the tree. Before each node's
// command cell is written, the custom buttons get back their declared Text and Visibility and CommandColumnButtonInitialize
// is raised for that node, so a handler's change holds for that node alone. A button is a link posting back
// __EVENTTARGET = the tree's UniqueID, __EVENTARGUMENT = "buttonId|nodeKey", which raises CustomCallback.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxTreeList
{
    public enum TreeListCustomButtonVisibility { Hidden = 0, AllNodes }

    public class TreeListCommandColumnCustomButton
    {
        public string ID { get; set; }
        public string Text { get; set; }
        public TreeListCustomButtonVisibility Visibility { get; set; } = TreeListCustomButtonVisibility.AllNodes;
    }

    public class TreeListCommandColumnCustomButtonCollection : Collection<TreeListCommandColumnCustomButton> { }

    public abstract class TreeListColumn
    {
        public string Caption { get; set; }
    }

    public class TreeListDataColumn : TreeListColumn
    {
        public string FieldName { get; set; }
    }

    public class TreeListCommandColumn : TreeListColumn
    {
        readonly TreeListCommandColumnCustomButtonCollection customButtons = new TreeListCommandColumnCustomButtonCollection();

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TreeListCommandColumnCustomButtonCollection CustomButtons { get { return customButtons; } }
    }

    public class TreeListColumnCollection : Collection<TreeListColumn> { }

    /// <summary>A node of the tree: its key (as text), data item and level (0 for a root).</summary>
    public class TreeListNode
    {
        internal TreeListNode(string key, object dataItem, int level) { Key = key; DataItem = dataItem; Level = level; }
        public string Key { get; private set; }
        public object DataItem { get; private set; }
        public int Level { get; private set; }
    }

    /// <summary>
    /// Unlike DevExpress's arguments, these carry no button ID, button index or Visible setting, so
    /// a handler learns only the column and the node and must change the column's CustomButtons
    /// itself; RenderButtons puts each button's Text and Visibility back after the node.
    /// </summary>
    public class TreeListCommandColumnButtonEventArgs : EventArgs
    {
        internal TreeListCommandColumnButtonEventArgs(TreeListCommandColumn column, string nodeKey)
        {
            CommandColumn = column; NodeKey = nodeKey;
        }
        public TreeListCommandColumn CommandColumn { get; private set; }
        public string NodeKey { get; private set; }
    }

    public delegate void TreeListCommandColumnButtonEventHandler(object sender, TreeListCommandColumnButtonEventArgs e);

    /// <summary>
    /// Empty in this stub, whereas DevExpress's arguments carry the Argument string sent from the
    /// client.
    /// </summary>
    public class TreeListCustomCallbackEventArgs : EventArgs
    {
    }

    public delegate void TreeListCustomCallbackEventHandler(object sender, TreeListCustomCallbackEventArgs e);

    [ParseChildren(true), PersistChildren(false)]
    public class ASPxTreeList : DataBoundControl, IPostBackEventHandler
    {
        readonly TreeListColumnCollection columns = new TreeListColumnCollection();
        List<TreeListNode> nodes;

        public event TreeListCommandColumnButtonEventHandler CommandColumnButtonInitialize;
        public event TreeListCustomCallbackEventHandler CustomCallback;

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), MergableProperty(false)]
        public TreeListColumnCollection Columns { get { return columns; } }

        public string KeyFieldName { get; set; }
        public string ParentFieldName { get; set; }
        public string ClientInstanceName { get; set; }

        /// <summary>Every node is written, so there is nothing to expand.</summary>
        public void ExpandToLevel(int level) { }

        protected override IDataSource GetDataSource()
        {
            if (IsBoundUsingDataSourceID) return Dx.FindDataSource(this, DataSourceID);
            return DataSource as IDataSource;
        }

        protected override void PerformSelect()
        {
            OnDataBinding(EventArgs.Empty);
            nodes = BuildNodes(Dx.ToList(Dx.Select(this, DataSourceID, DataSource)));
            RequiresDataBinding = false;
            MarkAsDataBound();
            OnDataBound(EventArgs.Empty);
        }

        /// <summary>The nodes in tree order: each root, then its children depth first (a row whose parent is missing is a root).</summary>
        List<TreeListNode> BuildNodes(List<object> rows)
        {
            Dictionary<string, List<object>> children = new Dictionary<string, List<object>>();
            HashSet<string> keys = new HashSet<string>();
            foreach (object row in rows) keys.Add(Dx.Key(Dx.GetField(row, KeyFieldName)));
            List<object> roots = new List<object>();
            foreach (object row in rows)
            {
                string parent = Dx.Key(Dx.GetField(row, ParentFieldName));
                if (parent.Length == 0 || !keys.Contains(parent) || parent == Dx.Key(Dx.GetField(row, KeyFieldName))) { roots.Add(row); continue; }
                if (!children.ContainsKey(parent)) children[parent] = new List<object>();
                children[parent].Add(row);
            }
            List<TreeListNode> list = new List<TreeListNode>();
            foreach (object root in roots) AddNode(list, children, root, 0);
            return list;
        }

        void AddNode(List<TreeListNode> list, Dictionary<string, List<object>> children, object row, int level)
        {
            string key = Dx.Key(Dx.GetField(row, KeyFieldName));
            list.Add(new TreeListNode(key, row, level));
            List<object> kids;
            if (children.TryGetValue(key, out kids)) foreach (object kid in kids) AddNode(list, children, kid, level + 1);
        }

        List<TreeListNode> EnsureNodes()
        {
            if (nodes == null) DataBind();
            return nodes ?? new List<TreeListNode>();
        }

        public TreeListNode FindNodeByKeyValue(string keyValue)
        {
            foreach (TreeListNode node in EnsureNodes()) if (node.Key == (keyValue ?? "")) return node;
            return null;
        }

        /// <summary>
        /// The event argument is dropped here, so a CustomCallback handler gets neither the button
        /// ID nor the node key that the links post.
        /// </summary>
        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            if (CustomCallback != null) CustomCallback(this, new TreeListCustomCallbackEventArgs());
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Dx.PostBack(this, "");
        }

        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Div; } }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            List<TreeListNode> list = EnsureNodes();
            List<TreeListColumn> visible = new List<TreeListColumn>(columns);
            writer.Write("<table class=\"dxtlTable\" border=\"1\" cellspacing=\"0\" cellpadding=\"3\"><tr class=\"dxtlHeader\">");
            foreach (TreeListColumn c in visible)
            {
                TreeListDataColumn d = c as TreeListDataColumn;
                writer.Write("<th>" + HttpUtility.HtmlEncode(c.Caption ?? (d != null ? d.FieldName : "")) + "</th>");
            }
            writer.Write("</tr>");
            if (list.Count == 0) writer.Write("<tr class=\"dxtlEmptyDataRow\"><td colspan=\"" + Math.Max(1, visible.Count) + "\">No data to display</td></tr>");
            foreach (TreeListNode node in list)
            {
                writer.Write("<tr class=\"dxtlDataRow\" data-key=\"" + HttpUtility.HtmlAttributeEncode(node.Key) + "\" data-level=\"" + node.Level + "\">");
                bool first = true;
                foreach (TreeListColumn c in visible)
                {
                    writer.Write("<td>");
                    TreeListDataColumn d = c as TreeListDataColumn;
                    if (d != null)
                    {
                        if (first) writer.Write(new string('-', node.Level * 2) + (node.Level > 0 ? " " : ""));
                        writer.Write(HttpUtility.HtmlEncode(Dx.Format(Dx.GetField(node.DataItem, d.FieldName), null)));
                        first = false;
                    }
                    else RenderButtons(writer, (TreeListCommandColumn)c, node);
                    writer.Write("</td>");
                }
                writer.Write("</tr>");
            }
            writer.Write("</table>");
        }

        void RenderButtons(HtmlTextWriter writer, TreeListCommandColumn column, TreeListNode node)
        {
            List<TreeListCommandColumnCustomButton> buttons = new List<TreeListCommandColumnCustomButton>(column.CustomButtons);
            string[] texts = new string[buttons.Count];
            TreeListCustomButtonVisibility[] visibilities = new TreeListCustomButtonVisibility[buttons.Count];
            for (int i = 0; i < buttons.Count; i++) { texts[i] = buttons[i].Text; visibilities[i] = buttons[i].Visibility; }
            for (int i = 0; i < buttons.Count; i++)
            {
                if (CommandColumnButtonInitialize != null) CommandColumnButtonInitialize(this, new TreeListCommandColumnButtonEventArgs(column, node.Key));
                if (buttons[i].Visibility != TreeListCustomButtonVisibility.Hidden)
                    writer.Write("<a class=\"dxtlButton\" href=\"" + HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(this,
                        (buttons[i].ID ?? "") + "|" + node.Key)) + "\">" + HttpUtility.HtmlEncode(buttons[i].Text ?? "") + "</a> ");
            }
            for (int i = 0; i < buttons.Count; i++) { buttons[i].Text = texts[i]; buttons[i].Visibility = visibilities[i]; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            Dx.RenderClientObject(writer, this, ClientInstanceName, null);
        }
    }
}
