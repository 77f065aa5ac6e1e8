// Stand-in for DevExpress list editors (commercial, not served here): combo box, list box and radio button list as plain HTML inputs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    /// <summary>An item of a list editor. Values are compared as invariant strings (the way the browser posts them).</summary>
    public class ListEditItem
    {
        internal ListEditItemCollection Owner;
        internal bool MultiSelected;

        public ListEditItem() { }
        public ListEditItem(string text, object value) { Text = text; Value = value; }

        public string Text { get; set; }
        public object Value { get; set; }

        public int Index { get { return Owner == null ? -1 : Owner.IndexOf(this); } }

        public bool Selected
        {
            get { return Owner != null && Owner.Editor != null && Owner.Editor.IsItemSelected(this); }
            set { if (Owner != null && Owner.Editor != null) Owner.Editor.SetItemSelected(this, value); else PendingSelected = value; }
        }

        public override string ToString() { return Text; }

        /// <summary>A Selected set before the item joined a list: it holds once the item is added.</summary>
        internal bool PendingSelected;
    }

    public class ListEditItemCollection : IList
    {
        readonly List<ListEditItem> items = new List<ListEditItem>();
        internal ASPxListEdit Editor;

        public ListEditItemCollection() { }
        internal ListEditItemCollection(ASPxListEdit editor) { Editor = editor; }

        public ListEditItem this[int index] { get { return items[index]; } }
        public int Count { get { return items.Count; } }

        public ListEditItem Add(ListEditItem item)
        {
            if (item.Owner != null && item.Owner != this) item = new ListEditItem(item.Text, item.Value);
            item.Owner = this;
            items.Add(item);
            if (item.PendingSelected) { item.PendingSelected = false; item.Selected = true; }
            return item;
        }

        public ListEditItem Add(string text, object value) { return Add(new ListEditItem(text, value)); }

        public void Insert(int index, ListEditItem item) { item.Owner = this; items.Insert(index, item); }
        public void Remove(ListEditItem item) { items.Remove(item); }
        public void RemoveAt(int index) { items.RemoveAt(index); }
        public void Clear() { items.Clear(); }
        public int IndexOf(ListEditItem item) { return items.IndexOf(item); }

        public int IndexOfValue(object value)
        {
            string key = Dx.Key(value);
            for (int i = 0; i < items.Count; i++)
                if (Dx.Key(items[i].Value) == key) return i;
            return -1;
        }

        public int IndexOfText(string text)
        {
            for (int i = 0; i < items.Count; i++)
                if (items[i].Text == text) return i;
            return -1;
        }

        public ListEditItem FindByValue(object value)
        {
            if (value == null) return null;
            if (Editor != null) Editor.BindItemsForLookup();
            int i = IndexOfValue(value);
            return i < 0 ? null : items[i];
        }

        public ListEditItem FindByText(string text)
        {
            int i = IndexOfText(text);
            return i < 0 ? null : items[i];
        }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }

        // IList, for the markup parser (<Items><dx:ListEditItem Text=".." Value=".." /></Items>).
        int IList.Add(object value) { Add((ListEditItem)value); return items.Count - 1; }
        bool IList.Contains(object value) { return items.Contains(value as ListEditItem); }
        int IList.IndexOf(object value) { return items.IndexOf(value as ListEditItem); }
        void IList.Insert(int index, object value) { Insert(index, (ListEditItem)value); }
        void IList.Remove(object value) { Remove(value as ListEditItem); }
        object IList.this[int index] { get { return items[index]; } set { items[index] = (ListEditItem)value; } }
        bool IList.IsFixedSize { get { return false; } }
        bool IList.IsReadOnly { get { return false; } }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        object ICollection.SyncRoot { get { return this; } }
        bool ICollection.IsSynchronized { get { return false; } }
    }

    public enum ListEditSelectionMode { Single, Multiple, CheckColumn }

    /// <summary>The common part of the list editors: items (declared or bound with TextField/ValueField), the selected
    /// value kept in ViewState, the posted value applied on postback, and the Callback raised by a postback
    /// whose __EVENTTARGET is the editor (PerformCallback(p) = __doPostBack(uniqueId, p)).</summary>
    [ParseChildren(true), PersistChildren(false)]
    public abstract class ASPxListEdit : DataBoundControl, IPostBackDataHandler, IPostBackEventHandler, IDxEditor
    {
        readonly ListEditItemCollection items;

        protected ASPxListEdit() { items = new ListEditItemCollection(this); }

        public event CallbackEventHandlerBase Callback;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ListEditItemCollection Items { get { return items; } }

        public string TextField { get; set; }
        public string ValueField { get; set; }
        [TypeConverter(typeof(DxTypeConverter))]
        public Type ValueType { get; set; }
        public string ClientInstanceName { get; set; }
        public bool AutoPostBack { get; set; }
        public bool ReadOnly { get; set; }
        public string NullText { get; set; }
        /// <summary>Keep declared items and add the bound ones after them.</summary>
        public bool AppendDataBoundItems { get; set; }

        internal object StoredValue
        {
            get { return ViewState["Value"]; }
            set { if (value == null) ViewState.Remove("Value"); else ViewState["Value"] = value; }
        }

        int PendingIndex
        {
            get { object o = ViewState["PendingIndex"]; return o == null ? -1 : (int)o; }
            set { if (value < 0) ViewState.Remove("PendingIndex"); else ViewState["PendingIndex"] = value; }
        }

        /// <summary>The value of the selected item (or the value set or posted when no item has it).</summary>
        public virtual object Value
        {
            get
            {
                ResolvePending();
                object v = StoredValue;
                if (v == null) return null;
                ListEditItem item = items.FindByValue(v);
                return Dx.ConvertTo(item != null ? item.Value : v, ValueType);
            }
            set
            {
                PendingIndex = -1;
                StoredValue = value is DBNull || (value is string && ((string)value).Length == 0) ? null : value;
            }
        }

        public virtual int SelectedIndex
        {
            get
            {
                ResolvePending();
                if (PendingIndex >= 0) return PendingIndex;
                object v = StoredValue;
                return v == null ? -1 : items.IndexOfValue(v);
            }
            set
            {
                if (value < 0) { PendingIndex = -1; StoredValue = null; }
                else if (value < items.Count) { PendingIndex = -1; StoredValue = items[value].Value; }
                else { StoredValue = null; PendingIndex = value; }
            }
        }

        public ListEditItem SelectedItem
        {
            get
            {
                int i = SelectedIndex;
                return i >= 0 && i < items.Count ? items[i] : null;
            }
            set { SelectedIndex = value == null ? -1 : value.Index; }
        }

        public virtual string Text
        {
            get
            {
                ListEditItem item = SelectedItem;
                if (item != null) return item.Text;
                object v = StoredValue;
                return v == null ? "" : Convert.ToString(v);
            }
            set
            {
                ListEditItem item = items.FindByText(value);
                if (item != null) SelectedIndex = item.Index; else Value = value;
            }
        }

        void ResolvePending()
        {
            int p = PendingIndex;
            if (p >= 0 && p < items.Count) { PendingIndex = -1; StoredValue = items[p].Value; }
        }

        internal virtual bool IsItemSelected(ListEditItem item) { return item.Index >= 0 && item.Index == SelectedIndex; }

        internal virtual void SetItemSelected(ListEditItem item, bool selected)
        {
            if (selected) SelectedIndex = item.Index;
            else if (IsItemSelected(item)) SelectedIndex = -1;
        }

        protected override IDataSource GetDataSource()
        {
            if (IsBoundUsingDataSourceID) return Dx.FindDataSource(this, DataSourceID);
            return DataSource as IDataSource;
        }

        protected override void PerformSelect()
        {
            if (!inCallback && !inInit) OnDataBinding(EventArgs.Empty);
            IEnumerable data = Dx.Select(this, DataSourceID, DataSource);
            if (data != null) PerformDataBinding(data);
            RequiresDataBinding = false;
            MarkAsDataBound();
            ViewState["Bound"] = true;
            OnDataBound(EventArgs.Empty);
        }

        protected override void PerformDataBinding(IEnumerable data)
        {
            if (!AppendDataBoundItems) items.Clear();
            foreach (object row in data)
            {
                object value = string.IsNullOrEmpty(ValueField) ? null : Dx.GetField(row, ValueField);
                object textValue = string.IsNullOrEmpty(TextField) ? null : Dx.GetField(row, TextField);
                if (string.IsNullOrEmpty(ValueField)) value = string.IsNullOrEmpty(TextField) ? row : textValue;
                string text = string.IsNullOrEmpty(TextField) ? Convert.ToString(value) : Convert.ToString(textValue);
                items.Add(text, value);
            }
            ResolvePending();
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (IsBoundUsingDataSourceID && (RequiresDataBinding || ViewState["Bound"] == null)) DataBind();
            base.OnPreRender(e);
            if (Page != null) Dx.PostBack(this, "");
        }

        protected override object SaveViewState()
        {
            object[] list = new object[items.Count * 3];
            for (int i = 0; i < items.Count; i++)
            {
                list[i * 3] = items[i].Text;
                list[i * 3 + 1] = items[i].Value;
                list[i * 3 + 2] = items[i].MultiSelected;
            }
            return new object[] { base.SaveViewState(), list };
        }

        protected override void LoadViewState(object savedState)
        {
            object[] state = savedState as object[];
            if (state == null || state.Length != 2) { base.LoadViewState(savedState); return; }
            base.LoadViewState(state[0]);
            object[] list = state[1] as object[];
            if (list == null) return;
            items.Clear();
            for (int i = 0; i + 2 < list.Length; i += 3)
                items.Add((string)list[i], list[i + 1]).MultiSelected = (bool)list[i + 2];
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            if (ReadOnly || !Enabled) return false;
            LoadPostedItems(postCollection[postDataKey + "$items"]);
            return LoadPosted(postCollection.GetValues(postDataKey));
        }

        /// <summary>The items the client changed, posted as "value\ttext" lines (a list box with EnableSynchronization).</summary>
        protected virtual void LoadPostedItems(string posted) { }

        /// <summary>Applies the posted value(s): the option whose value string matches is selected; "" selects nothing.</summary>
        protected virtual bool LoadPosted(string[] posted)
        {
            string value = posted == null || posted.Length == 0 ? "" : posted[0];
            string old = Dx.Key(StoredValue);
            if (value.Length == 0) StoredValue = null;
            else
            {
                int i = items.IndexOfValue(value);
                StoredValue = i >= 0 ? items[i].Value : Dx.ConvertTo(value, ValueType);
            }
            PendingIndex = -1;
            return old != Dx.Key(StoredValue);
        }

        /// <summary>
        /// Empty in this stub, so a changed posted value raises no server event, unlike DevExpress,
        /// whose list editors raise SelectedIndexChanged and ValueChanged on such a postback.
        /// </summary>
        void IPostBackDataHandler.RaisePostDataChangedEvent() { }

        bool inCallback, inInit;

        /// <summary>An editor bound to a data source control gets its items when the code first looks one up (before its PreRender).</summary>
        internal void BindItemsForLookup()
        {
            if (!IsBoundUsingDataSourceID || ViewState["Bound"] != null || Page == null || inInit || inCallback) return;
            inInit = true;
            try { DataBind(); }
            finally { inInit = false; }
        }

        /// <summary>Likewise a DataBind() in an Init handler (the items of an editor in an edit form) binds the items alone:
        /// the Bind("...") expressions are evaluated when the form itself is bound.</summary>
        protected override void OnInit(EventArgs e)
        {
            inInit = true;
            try { base.OnInit(e); }
            finally { inInit = false; }
        }

        /// <summary>As DevExpress's callback, which sends back only the items, a DataBind() in the Callback handler binds
        /// the items alone: the value stays and binding expressions (Bind("...") in an edit form) are not evaluated.</summary>
        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            if (Callback == null) return;
            inCallback = true;
            try { Callback(this, new CallbackEventArgsBase(eventArgument ?? "")); }
            finally { inCallback = false; }
        }

        protected string OnChangeScript
        {
            get { return AutoPostBack ? "__doPostBack('','')" : null; }
        }

        protected void RenderClientObject(HtmlTextWriter writer, string extraMembers = null)
        {
            // The client object gets only GetValue and the extra members passed in, unlike the
            // DevExpress client editors, which also offer SetValue, GetText, GetSelectedIndex,
            // PerformCallback and more.
            Dx.RenderClientObject(writer, this, ClientInstanceName,
                "GetValue:function(){var e=document.getElementById(" + Dx.JsString(ClientID) + ");return e&&e.value!==''?e.value:null;}"
                + (extraMembers == null ? "" : "," + extraMembers));
        }

        protected static string Encode(string s) { return HttpUtility.HtmlAttributeEncode(s ?? ""); }
    }

    public enum DropDownStyle { DropDownList, DropDown }

    /// <summary>A drop-down list: a &lt;select name="UniqueID"&gt; with an empty first option for "nothing selected".
    /// DropDownStyle="DropDown" also takes typed values: an &lt;input list&gt; with the items in a &lt;datalist&gt;.</summary>
    public class ASPxComboBox : ASPxListEdit
    {
        public DropDownStyle DropDownStyle { get; set; }

        bool Typed { get { return DropDownStyle == DropDownStyle.DropDown; } }

        protected override HtmlTextWriterTag TagKey { get { return Typed ? HtmlTextWriterTag.Input : HtmlTextWriterTag.Select; } }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            if (Typed)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
                writer.AddAttribute(HtmlTextWriterAttribute.Value, Dx.Key(Value));
                writer.AddAttribute("list", ClientID + "_list");
            }
            if (ReadOnly || !Enabled) writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            if (OnChangeScript != null) writer.AddAttribute("onchange", OnChangeScript);
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (Typed) return;
            int selected = SelectedIndex;
            writer.Write("<option value=\"\">" + HttpUtility.HtmlEncode(NullText ?? "") + "</option>");
            for (int i = 0; i < Items.Count; i++)
                writer.Write("<option value=\"" + Encode(Dx.Key(Items[i].Value)) + "\"" + (i == selected ? " selected=\"selected\"" : "") + ">"
                    + HttpUtility.HtmlEncode(Items[i].Text ?? "") + "</option>");
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            if (Typed)
            {
                writer.Write("<datalist id=\"" + Encode(ClientID + "_list") + "\">");
                foreach (ListEditItem item in Items)
                    writer.Write("<option value=\"" + Encode(Dx.Key(item.Value)) + "\">" + HttpUtility.HtmlEncode(item.Text ?? "") + "</option>");
                writer.Write("</datalist>");
            }
            RenderClientObject(writer);
            // The JSProperties are only written into the page markup here, unlike DevExpress,
            // which adds them to the client object as fields whose keys must begin with "cp".
            Dx.RenderJSProperties(writer, jsProperties);
        }

        readonly Dictionary<string, object> jsProperties = new Dictionary<string, object>();

        /// <summary>Values rendered after the combo as &lt;span class="dxjs" data-key="name"&gt;value&lt;/span&gt; (non-empty ones).</summary>
        public Dictionary<string, object> JSProperties { get { return jsProperties; } }
    }

    /// <summary>A list box: a &lt;select size="n"&gt;, multiple when SelectionMode is Multiple or CheckColumn.</summary>
    public class ASPxListBox : ASPxListEdit
    {
        public ListEditSelectionMode SelectionMode { get; set; }

        bool Multi { get { return SelectionMode != ListEditSelectionMode.Single; } }

        /// <summary>True: the items the client adds or removes (AddItem, RemoveItem) come back with the form
        /// (hidden input UniqueID$items) and replace Items on the postback.</summary>
        public DevExpress.Utils.DefaultBoolean EnableSynchronization { get; set; } = DevExpress.Utils.DefaultBoolean.Default;

        bool Sync { get { return EnableSynchronization == DevExpress.Utils.DefaultBoolean.True; } }

        protected override void LoadPostedItems(string posted)
        {
            if (!Sync || posted == null) return;
            Items.Clear();
            foreach (string line in posted.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int tab = line.IndexOf('\t');
                string value = tab < 0 ? line : line.Substring(0, tab);
                Items.Add(tab < 0 ? value : line.Substring(tab + 1), Dx.ConvertTo(value, ValueType));
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Sync && Page != null) Page.RegisterRequiresPostBack(this);
        }

        internal override bool IsItemSelected(ListEditItem item) { return Multi ? item.MultiSelected : base.IsItemSelected(item); }

        internal override void SetItemSelected(ListEditItem item, bool selected)
        {
            if (Multi) item.MultiSelected = selected; else base.SetItemSelected(item, selected);
        }

        protected override bool LoadPosted(string[] posted)
        {
            if (!Multi) return base.LoadPosted(posted);
            HashSet<string> set = new HashSet<string>(posted ?? new string[0]);
            bool changed = false;
            foreach (ListEditItem item in Items)
            {
                bool sel = set.Contains(Dx.Key(item.Value));
                if (sel != item.MultiSelected) { item.MultiSelected = sel; changed = true; }
            }
            return changed;
        }

        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Select; } }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Size, Math.Max(4, Math.Min(Items.Count, 12)).ToString());
            if (Multi) writer.AddAttribute(HtmlTextWriterAttribute.Multiple, "multiple");
            if (ReadOnly || !Enabled) writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            if (OnChangeScript != null) writer.AddAttribute("onchange", OnChangeScript);
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (ListEditItem item in Items)
                writer.Write("<option value=\"" + Encode(Dx.Key(item.Value)) + "\"" + (IsItemSelected(item) ? " selected=\"selected\"" : "") + ">"
                    + HttpUtility.HtmlEncode(item.Text ?? "") + "</option>");
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            if (!Sync) { RenderClientObject(writer); return; }
            List<string> lines = new List<string>();
            foreach (ListEditItem item in Items) lines.Add(Dx.Key(item.Value) + "\t" + item.Text);
            writer.Write("<input type=\"hidden\" id=\"" + ClientID + "_items\" name=\"" + Encode(UniqueID + "$items") + "\" value=\""
                + Encode(string.Join("\n", lines.ToArray())).Replace("\n", "&#10;").Replace("\t", "&#9;") + "\" />");
            string e = "document.getElementById(" + Dx.JsString(ClientID) + ")";
            RenderClientObject(writer,
                "_sync:function(){var e=" + e + ",l=[];for(var i=0;i<e.options.length;i++)l.push(e.options[i].value+'\\t'+e.options[i].text);"
                + "document.getElementById(" + Dx.JsString(ClientID + "_items") + ").value=l.join('\\n');},"
                + "AddItem:function(t,v){var o=document.createElement('option');o.text=t;o.value=v==null?t:String(v);" + e + ".appendChild(o);this._sync();},"
                + "RemoveItem:function(i){" + e + ".remove(i);this._sync();},"
                + "GetItemCount:function(){return " + e + ".options.length;}");
        }
    }

    /// <summary>Radio buttons named UniqueID, one per item, valued by the item's value.</summary>
    public class ASPxRadioButtonList : ASPxListEdit
    {
        public RepeatDirection RepeatDirection { get; set; }

        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Span; } }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int selected = SelectedIndex;
            for (int i = 0; i < Items.Count; i++)
            {
                string id = ClientID + "_" + i;
                writer.Write("<input type=\"radio\" id=\"" + id + "\" name=\"" + Encode(UniqueID) + "\" value=\"" + Encode(Dx.Key(Items[i].Value)) + "\""
                    + (i == selected ? " checked=\"checked\"" : "") + (ReadOnly || !Enabled ? " disabled=\"disabled\"" : "")
                    + (OnChangeScript != null ? " onclick=\"" + OnChangeScript + "\"" : "") + " />"
                    + "<label for=\"" + id + "\">" + HttpUtility.HtmlEncode(Items[i].Text ?? "") + "</label>"
                    + (RepeatDirection == RepeatDirection.Vertical ? "<br />" : " "));
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            Dx.RenderClientObject(writer, this, ClientInstanceName, null);
        }
    }

    /// <summary>A list box shown as check boxes named UniqueID, one per item and valued by the item's value.</summary>
    public class ASPxCheckBoxList : ASPxListBox
    {
        public ASPxCheckBoxList() { SelectionMode = ListEditSelectionMode.CheckColumn; }

        public RepeatDirection RepeatDirection { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null) Page.RegisterRequiresPostBack(this); // no box checked posts nothing
        }

        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Span; } }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                string id = ClientID + "_" + i;
                writer.Write("<input type=\"checkbox\" id=\"" + id + "\" name=\"" + Encode(UniqueID) + "\" value=\"" + Encode(Dx.Key(Items[i].Value)) + "\""
                    + (Items[i].Selected ? " checked=\"checked\"" : "") + (ReadOnly || !Enabled ? " disabled=\"disabled\"" : "") + " />"
                    + "<label for=\"" + id + "\">" + HttpUtility.HtmlEncode(Items[i].Text ?? "") + "</label>"
                    + (RepeatDirection == RepeatDirection.Vertical ? "<br />" : " "));
            }
        }
    }
}
