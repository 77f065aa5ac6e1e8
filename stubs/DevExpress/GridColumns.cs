// Stand-in for DevExpress grid columns and templates (commercial, not served here): only what the pages and their markup use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Utils;

namespace DevExpress.Web.Data
{
    public class ASPxDataInsertingEventArgs : CancelEventArgs
    {
        public ASPxDataInsertingEventArgs(OrderedDictionary newValues) { NewValues = newValues ?? new OrderedDictionary(); }
        public OrderedDictionary NewValues { get; private set; }
    }

    public class ASPxDataUpdatingEventArgs : CancelEventArgs
    {
        public ASPxDataUpdatingEventArgs(OrderedDictionary keys, OrderedDictionary oldValues, OrderedDictionary newValues)
        {
            Keys = keys; OldValues = oldValues; NewValues = newValues;
        }
        public OrderedDictionary Keys { get; private set; }
        public OrderedDictionary OldValues { get; private set; }
        public OrderedDictionary NewValues { get; private set; }
    }

    public class ASPxDataDeletingEventArgs : CancelEventArgs
    {
        public ASPxDataDeletingEventArgs(OrderedDictionary keys, OrderedDictionary values) { Keys = keys; Values = values; }
        public OrderedDictionary Keys { get; private set; }
        public OrderedDictionary Values { get; private set; }
    }

    public delegate void ASPxDataInsertingEventHandler(object sender, ASPxDataInsertingEventArgs e);
    public delegate void ASPxDataUpdatingEventHandler(object sender, ASPxDataUpdatingEventArgs e);
    public delegate void ASPxDataDeletingEventHandler(object sender, ASPxDataDeletingEventArgs e);
}

namespace DevExpress.Web
{
    public class GridColumnEditFormSettings
    {
        /// <summary>True: in the edit form even when the column is hidden; False: never; Default: when visible or templated.</summary>
        public DefaultBoolean Visible { get; set; } = DefaultBoolean.Default;
    }

    /// <summary>A grid column. Visible and Caption are kept in ViewState once the page changes them.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public abstract class GridViewColumn : IStateManager
    {
        readonly StateBag state = new StateBag();
        bool tracking;

        protected StateBag ViewState { get { return state; } }

        public string Name { get { return state["Name"] as string; } set { state["Name"] = value; } }
        public string Caption { get { return state["Caption"] as string; } set { state["Caption"] = value; } }
        /// <summary>
        /// Visible reads only its own state entry, never VisibleIndex. In DevExpress, setting
        /// VisibleIndex to -1 also hides the column.
        /// </summary>
        public int VisibleIndex { get { object o = state["VisibleIndex"]; return o == null ? -1 : (int)o; } set { state["VisibleIndex"] = value; } }
        public Unit Width { get; set; }

        public bool Visible
        {
            get { object o = state["Visible"]; return o == null || (bool)o; }
            set { state["Visible"] = value; }
        }

        internal virtual string HeaderText { get { return Caption ?? Name ?? ""; } }

        bool IStateManager.IsTrackingViewState { get { return tracking; } }
        void IStateManager.TrackViewState() { tracking = true; ((IStateManager)state).TrackViewState(); }
        object IStateManager.SaveViewState() { return ((IStateManager)state).SaveViewState(); }
        void IStateManager.LoadViewState(object saved) { if (saved != null) ((IStateManager)state).LoadViewState(saved); }

        readonly GridViewHeaderStyle headerStyle = new GridViewHeaderStyle();
        readonly GridViewCellStyle cellStyle = new GridViewCellStyle();

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridViewHeaderStyle HeaderStyle { get { return headerStyle; } }

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridViewCellStyle CellStyle { get { return cellStyle; } }

        public GridViewColumnFixedStyle FixedStyle { get; set; }
    }

    public class GridViewColumnCollection : Collection<GridViewColumn>
    {
        bool tracking;

        internal GridViewColumnCollection() { }

        /// <summary>The column of that Name, else FieldName, else Caption.</summary>
        public GridViewColumn this[string name]
        {
            get
            {
                foreach (GridViewColumn c in this) if (c.Name == name) return c;
                foreach (GridViewColumn c in this) { GridViewDataColumn d = c as GridViewDataColumn; if (d != null && d.FieldName == name) return c; }
                foreach (GridViewColumn c in this) if (c.Caption == name) return c;
                return null;
            }
        }

        protected override void InsertItem(int index, GridViewColumn item)
        {
            if (tracking) ((IStateManager)item).TrackViewState();
            base.InsertItem(index, item);
        }

        internal void TrackViewState()
        {
            tracking = true;
            foreach (GridViewColumn c in this) ((IStateManager)c).TrackViewState();
        }

        internal object SaveViewState()
        {
            object[] states = new object[Count];
            bool any = false;
            for (int i = 0; i < Count; i++) { states[i] = ((IStateManager)this[i]).SaveViewState(); any |= states[i] != null; }
            return any ? states : null;
        }

        internal void LoadViewState(object saved)
        {
            object[] states = saved as object[];
            if (states == null) return;
            for (int i = 0; i < states.Length && i < Count; i++) ((IStateManager)this[i]).LoadViewState(states[i]);
        }
    }

    /// <summary>A column bound to FieldName. Its EditItemTemplate (two-way: Bind works) is the cell editor of the edit form;
    /// without one the edit form shows a default editor for the field.</summary>
    public class GridViewDataColumn : GridViewColumn
    {
        readonly GridColumnEditFormSettings editFormSettings = new GridColumnEditFormSettings();

        public string FieldName { get { return ViewState["FieldName"] as string; } set { ViewState["FieldName"] = value; } }
        public bool ReadOnly { get { object o = ViewState["ReadOnly"]; return o != null && (bool)o; } set { ViewState["ReadOnly"] = value; } }

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridColumnEditFormSettings EditFormSettings { get { return editFormSettings; } }

        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(GridViewEditItemTemplateContainer), BindingDirection.TwoWay)]
        public ITemplate EditItemTemplate { get; set; }

        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(GridViewDataItemTemplateContainer))]
        public ITemplate DataItemTemplate { get; set; }

        internal override string HeaderText { get { return Caption ?? FieldName ?? Name ?? ""; } }

        internal virtual string DisplayFormat { get { return null; } }

        internal virtual string GetDisplayText(object value, IDictionary<string, string> lookup)
        {
            return Dx.Format(value, DisplayFormat);
        }

        internal virtual IDxEditor CreateDefaultEditor() { return new ASPxTextBox(); }
    }

    public class TextEditProperties
    {
        public string DisplayFormatString { get; set; }
        /// <summary>False: the cell's text is written as HTML.</summary>
        public bool EncodeHtml { get; set; } = true;
    }

    public class GridViewDataTextColumn : GridViewDataColumn
    {
        readonly TextEditProperties properties = new TextEditProperties();

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TextEditProperties PropertiesTextEdit { get { return properties; } }

        internal override string DisplayFormat { get { return properties.DisplayFormatString; } }

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TextEditProperties PropertiesEdit { get { return properties; } }

        readonly GridViewDataColumnSettings settings = new GridViewDataColumnSettings();
        readonly GridColumnHeaderFilterSettings settingsHeaderFilter = new GridColumnHeaderFilterSettings();

        public GridViewDataColumnSettings Settings { get { return settings; } }
        public GridColumnHeaderFilterSettings SettingsHeaderFilter { get { return settingsHeaderFilter; } }
    }

    public class DateEditProperties
    {
        public string DisplayFormatString { get; set; }
        public string EditFormatString { get; set; }
        public EditFormat EditFormat { get; set; }
    }

    public class GridViewDataDateColumn : GridViewDataColumn
    {
        readonly DateEditProperties properties = new DateEditProperties();

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DateEditProperties PropertiesDateEdit { get { return properties; } }

        internal override string DisplayFormat { get { return properties.DisplayFormatString; } }

        internal override IDxEditor CreateDefaultEditor()
        {
            return new ASPxDateEdit { EditFormatString = properties.EditFormatString, EditFormat = properties.EditFormat };
        }
    }

    public class GridViewDataCheckColumn : GridViewDataColumn
    {
        internal override IDxEditor CreateDefaultEditor() { return new ASPxCheckBox(); }
    }

    public class GridViewDataBinaryImageColumn : GridViewDataColumn
    {
        /// <summary>
        /// This stub always turns on editing (upload) for the image editor. In DevExpress, editing
        /// stays off unless the column's EditingSettings.Enabled is set.
        /// </summary>
        internal override IDxEditor CreateDefaultEditor()
        {
            ASPxBinaryImage image = new ASPxBinaryImage();
            image.EditingSettings.Enabled = true;
            return image;
        }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class ComboBoxProperties
    {
        readonly ListEditItemCollection items = new ListEditItemCollection();

        public string DataSourceID { get; set; }
        public string TextField { get; set; }
        public string ValueField { get; set; }
        [TypeConverter(typeof(DxTypeConverter))]
        public Type ValueType { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ListEditItemCollection Items { get { return items; } }
    }

    /// <summary>A column whose cells show the text of the combo item with the cell's value (Items or DataSourceID with TextField/ValueField).</summary>
    public class GridViewDataComboBoxColumn : GridViewDataColumn
    {
        readonly ComboBoxProperties properties = new ComboBoxProperties();

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ComboBoxProperties PropertiesComboBox { get { return properties; } }

        internal override string GetDisplayText(object value, IDictionary<string, string> lookup)
        {
            string text;
            if (value != null && lookup != null && lookup.TryGetValue(Dx.Key(value), out text)) return text;
            return base.GetDisplayText(value, lookup);
        }

        internal IDictionary<string, string> BuildLookup(Control owner)
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            foreach (ListEditItem item in properties.Items) map[Dx.Key(item.Value)] = item.Text;
            if (!string.IsNullOrEmpty(properties.DataSourceID))
            {
                foreach (object row in Dx.Select(owner, properties.DataSourceID, null) ?? new object[0])
                {
                    object value = string.IsNullOrEmpty(properties.ValueField) ? row : Dx.GetField(row, properties.ValueField);
                    object text = string.IsNullOrEmpty(properties.TextField) ? value : Dx.GetField(row, properties.TextField);
                    map[Dx.Key(value)] = Convert.ToString(text);
                }
            }
            return map;
        }

        internal override IDxEditor CreateDefaultEditor()
        {
            ASPxComboBox combo = new ASPxComboBox
            {
                DataSourceID = properties.DataSourceID ?? "",
                TextField = properties.TextField,
                ValueField = properties.ValueField,
                ValueType = properties.ValueType,
                AppendDataBoundItems = true,
            };
            foreach (ListEditItem item in properties.Items) combo.Items.Add(item.Text, item.Value);
            return combo;
        }
    }

    /// <summary>The column of row commands: links that post the grid's commands (see ASPxGridView).</summary>
    public class GridViewCommandColumn : GridViewColumn
    {
        public bool ShowEditButton { get { return Flag("ShowEditButton"); } set { ViewState["ShowEditButton"] = value; } }
        public bool ShowNewButtonInHeader { get { return Flag("ShowNewButtonInHeader"); } set { ViewState["ShowNewButtonInHeader"] = value; } }
        public bool ShowDeleteButton { get { return Flag("ShowDeleteButton"); } set { ViewState["ShowDeleteButton"] = value; } }
        /// <summary>A check box per row (posted as UniqueID$sel = the row's key) that selects the row.</summary>
        public bool ShowSelectCheckbox { get { return Flag("ShowSelectCheckbox"); } set { ViewState["ShowSelectCheckbox"] = value; } }

        bool Flag(string key) { object o = ViewState[key]; return o != null && (bool)o; }

        readonly GridViewCommandColumnCustomButtonCollection customButtons = new GridViewCommandColumnCustomButtonCollection();

        /// <summary>Buttons of the page's own commands: a click raises the grid's CustomButtonCallback with the button's ID.</summary>
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridViewCommandColumnCustomButtonCollection CustomButtons { get { return customButtons; } }
    }

    /// <summary>The grid's templates: EditForm (two-way) replaces the default edit form, DetailRow is shown under an expanded row.</summary>
    public class GridViewTemplates
    {
        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(GridViewEditFormTemplateContainer), BindingDirection.TwoWay)]
        public ITemplate EditForm { get; set; }

        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(GridViewDetailRowTemplateContainer))]
        public ITemplate DetailRow { get; set; }
    }

    public enum GridViewPagerMode { ShowPager, ShowAllRecords }

    public class ASPxGridViewPagerSettings
    {
        public int PageSize { get; set; } = 10;
        public GridViewPagerMode Mode { get; set; }
    }

    public class ASPxGridViewDetailSettings
    {
        public bool ShowDetailRow { get; set; }
    }

    internal interface IMasterRowContainer
    {
        object KeyValue { get; }
    }

    /// <summary>The naming container a grid template is instantiated in; DataItem is the row (Eval/Bind read it).</summary>
    public abstract class GridViewTemplateContainerBase : Control, INamingContainer, IDataItemContainer, IMasterRowContainer
    {
        internal GridViewTemplateContainerBase(ASPxGridView grid, int visibleIndex, object keyValue, object dataItem)
        {
            Grid = grid; VisibleIndex = visibleIndex; KeyValue = keyValue; DataItem = dataItem;
        }

        public ASPxGridView Grid { get; private set; }
        public int VisibleIndex { get; private set; }
        public object KeyValue { get; private set; }
        public object DataItem { get; internal set; }
        int IDataItemContainer.DataItemIndex { get { return VisibleIndex; } }
        int IDataItemContainer.DisplayIndex { get { return VisibleIndex; } }
    }

    public class GridViewEditItemTemplateContainer : GridViewTemplateContainerBase
    {
        internal GridViewEditItemTemplateContainer(ASPxGridView grid, GridViewDataColumn column, int visibleIndex, object keyValue, object dataItem)
            : base(grid, visibleIndex, keyValue, dataItem) { Column = column; }

        public GridViewDataColumn Column { get; private set; }
        /// <summary>
        /// No lookup is passed, so for a combo box column this gives the formatted raw value.
        /// DevExpress's container Text gives the text of the matching combo item.
        /// </summary>
        public string Text { get { return Column.GetDisplayText(Dx.GetField(DataItem, Column.FieldName), null); } }
    }

    public class GridViewDataItemTemplateContainer : GridViewEditItemTemplateContainer
    {
        internal GridViewDataItemTemplateContainer(ASPxGridView grid, GridViewDataColumn column, int visibleIndex, object keyValue, object dataItem)
            : base(grid, column, visibleIndex, keyValue, dataItem) { }
    }

    public class GridViewEditFormTemplateContainer : GridViewTemplateContainerBase
    {
        internal GridViewEditFormTemplateContainer(ASPxGridView grid, int visibleIndex, object keyValue, object dataItem)
            : base(grid, visibleIndex, keyValue, dataItem) { }
    }

    public class GridViewDetailRowTemplateContainer : GridViewTemplateContainerBase
    {
        internal GridViewDetailRowTemplateContainer(ASPxGridView grid, int visibleIndex, object keyValue, object dataItem)
            : base(grid, visibleIndex, keyValue, dataItem) { }
    }

    public enum GridViewTemplateReplacementType { EditFormContent, EditFormEditors, EditFormUpdateButton, EditFormCancelButton }

    /// <summary>Inside Templates.EditForm: renders the column editors (EditFormEditors), the Update or Cancel link, or all of them.</summary>
    public class ASPxGridViewTemplateReplacement : WebControl
    {
        public GridViewTemplateReplacementType ReplacementType { get; set; }

        internal ASPxGridView OwnerGrid
        {
            get
            {
                for (Control c = Parent; c != null; c = c.Parent)
                {
                    GridViewTemplateContainerBase container = c as GridViewTemplateContainerBase;
                    if (container != null) return container.Grid;
                }
                return null;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            ASPxGridView grid = OwnerGrid;
            if (grid != null) grid.RenderReplacement(writer, ReplacementType);
        }
    }

    public class ASPxGridViewEditorEventArgs : EventArgs
    {
        internal ASPxGridViewEditorEventArgs(GridViewDataColumn column, IDxEditor editor)
        {
            Column = column; Editor = editor;
        }
        public GridViewDataColumn Column { get; private set; }
        public IDxEditor Editor { get; private set; }
    }

    public delegate void ASPxGridViewEditorEventHandler(object sender, ASPxGridViewEditorEventArgs e);

    public class ASPxGridViewCustomCallbackEventArgs : CallbackEventArgsBase
    {
        public ASPxGridViewCustomCallbackEventArgs(string parameters) : base(parameters) { }
        public string Parameters { get { return Parameter; } }
    }

    /// <summary>The selected rows, kept in ViewState by key.</summary>
    public class GridViewSelection
    {
        readonly ASPxGridView grid;
        internal GridViewSelection(ASPxGridView grid) { this.grid = grid; }

        public void SelectRow(int visibleIndex) { SetSelection(visibleIndex, true); }
        public void UnselectRow(int visibleIndex) { SetSelection(visibleIndex, false); }
        public void SelectAll() { for (int i = 0; i < grid.VisibleRowCount; i++) SetSelection(i, true); }
        public void UnselectAll() { grid.SelectedKeys.Clear(); grid.SaveSelection(); }

        public void SetSelection(int visibleIndex, bool selected)
        {
            if (visibleIndex < 0 || visibleIndex >= grid.VisibleRowCount) return;
            Set(grid.KeyTextAt(visibleIndex), selected);
        }

        void Set(string key, bool selected)
        {
            if (selected) grid.SelectedKeys.Add(key); else grid.SelectedKeys.Remove(key);
            grid.SaveSelection();
        }
    }

    public delegate void ASPxGridViewCustomCallbackEventHandler(object sender, ASPxGridViewCustomCallbackEventArgs e);

    /// <summary>Column settings kept for the pages that set them; the plain grid has no header filter nor search panel.</summary>
    public class GridViewDataColumnSettings
    {
        public DefaultBoolean AllowHeaderFilter { get; set; }
        public DefaultBoolean AllowFilterBySearchPanel { get; set; }
        public DefaultBoolean AllowSort { get; set; }
        public DevExpress.XtraGrid.ColumnSortMode SortMode { get; set; }
    }

    public enum GridHeaderFilterMode { List, CheckedList }

    public class GridColumnHeaderFilterSettings
    {
        public GridHeaderFilterMode Mode { get; set; }
    }

    /// <summary>A row's command cell before it is rendered: hiding Cell leaves the cell empty.</summary>
    public class ASPxGridViewTableCommandCellEventArgs : EventArgs
    {
        public ASPxGridViewTableCommandCellEventArgs(GridViewCommandColumn commandColumn, int visibleIndex, TableCell cell)
        {
            CommandColumn = commandColumn; VisibleIndex = visibleIndex; Cell = cell;
        }
        public GridViewCommandColumn CommandColumn { get; private set; }
        public int VisibleIndex { get; private set; }
        public TableCell Cell { get; private set; }
    }

    public delegate void ASPxGridViewTableCommandCellEventHandler(object sender, ASPxGridViewTableCommandCellEventArgs e);

    /// <summary>A value of a column's header filter list.</summary>
    public class FilterValue
    {
        public string DisplayText { get; set; }
        public string Value { get; set; }
    }

    public class ASPxGridViewHeaderFilterEventArgs : EventArgs
    {
        public ASPxGridViewHeaderFilterEventArgs(GridViewDataTextColumn column) { Column = column; Values = new List<FilterValue>(); }
        public GridViewDataTextColumn Column { get; private set; }
        public List<FilterValue> Values { get; private set; }
        public void AddShowAll() { Values.Insert(0, new FilterValue { DisplayText = "(All)", Value = "" }); }
    }

    public delegate void ASPxGridViewHeaderFilterEventHandler(object sender, ASPxGridViewHeaderFilterEventArgs e);
}
