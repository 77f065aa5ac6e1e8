// Stand-in for the DevExpress grid (commercial, not served here): a plain HTML table with postback commands.
//
// Postback convention (the client's callbacks are plain postbacks): __EVENTTARGET = the grid's UniqueID and
// __EVENTARGUMENT = one of
//   STARTEDIT|<visibleIndex>   open the edit form of that row (the visible index counts over all pages)
//   ADDNEW                     open the edit form of a new row
//   UPDATE                     raise RowInserting / RowUpdating with NewValues from the edit form, then (unless
//                              cancelled) the data source's Insert / Update, leave edit mode and rebind
//   CANCEL                     leave edit mode
//   DELETE|<visibleIndex>      raise RowDeleting, then (unless cancelled) the data source's Delete
//   PAGE|<pageIndex>           show that page (SettingsPager.PageSize rows a page)
//   DETAILROW|<visibleIndex>   expand (or collapse) the DetailRow template under that row
//   SELECT|<visibleIndex>, UNSELECT|<visibleIndex>, SELECTALL, UNSELECTALL   change the selection
//   CUSTOMCALLBACK|<p>         raise CustomCallback with Parameter p; any other argument p does the same
// The selection check boxes (command column ShowSelectCheckbox) are posted as <UniqueID>$sel = the row's key
// (data-key of the row); a hidden input named <UniqueID> lists the keys shown, so unchecked rows are unselected.
// The edit form's inputs are posted under their own names (e.g. gvEmployee$ec3$eEmployeeCode: "ec<column index>"
// is a column's cell editor container, "ed" its default editor, "ef" the EditForm template's container).
// Exceptions of these commands are shown as <span class="dxjs" data-key="error">message</span>, JSProperties as
// <span class="dxjs" data-key="cpName">value</span>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.Data;

namespace DevExpress.Web
{
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxGridView : DataBoundControl, INamingContainer, IPostBackEventHandler, IPostBackDataHandler
    {
        readonly GridViewColumnCollection columns;
        readonly GridViewTemplates templates = new GridViewTemplates();
        readonly ASPxGridViewPagerSettings settingsPager = new ASPxGridViewPagerSettings();
        readonly ASPxGridViewDetailSettings settingsDetail = new ASPxGridViewDetailSettings();
        readonly Dictionary<string, object> jsProperties = new Dictionary<string, object>();
        readonly SortedDictionary<int, GridViewEditItemTemplateContainer> editContainers = new SortedDictionary<int, GridViewEditItemTemplateContainer>();
        readonly Dictionary<string, GridViewDataItemTemplateContainer> itemContainers = new Dictionary<string, GridViewDataItemTemplateContainer>();
        GridViewEditFormTemplateContainer editForm;
        GridViewDetailRowTemplateContainer detailRow;
        PlaceHolder itemHolder;
        List<object> rows;
        Type itemType;
        bool selecting, bindEditForm, bindDetailRow, preRendering, selectedInPreRender;
        string error;

        HashSet<string> selectedKeys;

        public ASPxGridView() { columns = new GridViewColumnCollection(); Selection = new GridViewSelection(this); }

        public GridViewSelection Selection { get; private set; }

        internal HashSet<string> SelectedKeys
        {
            get
            {
                if (selectedKeys == null) selectedKeys = new HashSet<string>((ViewState["Selected"] as string[]) ?? new string[0]);
                return selectedKeys;
            }
        }

        internal void SaveSelection() { ViewState["Selected"] = new List<string>(SelectedKeys).ToArray(); }

        internal string KeyTextAt(int visibleIndex) { return KeyText(KeyOf(GetRow(visibleIndex))); }

        /// <summary>The values of the fields (one object, or object[] for several) of every selected row.</summary>
        public List<object> GetSelectedFieldValues(params string[] fieldNames)
        {
            List<object> values = new List<object>();
            foreach (object row in EnsureRows())
                if (SelectedKeys.Contains(KeyText(KeyOf(row)))) values.Add(ValuesFor(row, fieldNames));
            return values;
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string shown = postCollection[postDataKey];
            if (shown == null) return false;
            string[] checkedKeys = postCollection.GetValues(postDataKey + "$sel") ?? new string[0];
            foreach (string key in shown.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)) SelectedKeys.Remove(key);
            foreach (string key in checkedKeys) SelectedKeys.Add(key);
            SaveSelection();
            return false;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent() { }

        public event ASPxDataInsertingEventHandler RowInserting;
        public event ASPxDataUpdatingEventHandler RowUpdating;
        public event ASPxDataDeletingEventHandler RowDeleting;
        public event ASPxGridViewCustomCallbackEventHandler CustomCallback;
        public event ASPxGridViewEditorEventHandler CellEditorInitialize;
        /// <summary>Raised before the grid selects its rows (a detail grid stores its master key here).</summary>
        public event EventHandler BeforePerformDataSelect;

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), MergableProperty(false)]
        public GridViewColumnCollection Columns { get { return columns; } }

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridViewTemplates Templates { get { return templates; } }

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ASPxGridViewPagerSettings SettingsPager { get { return settingsPager; } }

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ASPxGridViewDetailSettings SettingsDetail { get { return settingsDetail; } }

        /// <summary>Values rendered after the postback as &lt;span class="dxjs" data-key="name"&gt;value&lt;/span&gt; (non-empty ones).</summary>
        public Dictionary<string, object> JSProperties { get { return jsProperties; } }

        /// <summary>The key field, or several separated by ';' (then keys are object[] in that order).</summary>
        public string KeyFieldName { get; set; }
        public string ClientInstanceName { get; set; }
        public bool AutoGenerateColumns { get; set; }

        public int PageIndex
        {
            get { object o = ViewState["PageIndex"]; return o == null ? 0 : (int)o; }
            // A negative index is stored as 0 in this stub, so -1 shows the first page; in
            // DevExpress a PageIndex of -1 shows all rows on one page.
            set { ViewState["PageIndex"] = Math.Max(0, value); }
        }

        int EditMode // 0 none, 1 row, 2 new row
        {
            get { object o = ViewState["EditMode"]; return o == null ? 0 : (int)o; }
            set { ViewState["EditMode"] = value; }
        }

        int EditIndex
        {
            get { object o = ViewState["EditIndex"]; return o == null ? -1 : (int)o; }
            set { ViewState["EditIndex"] = value; }
        }

        object EditKey
        {
            get { return ViewState["EditKey"]; }
            set { ViewState["EditKey"] = value; }
        }

        int DetailIndex
        {
            get { object o = ViewState["DetailIndex"]; return o == null ? -1 : (int)o; }
            set { ViewState["DetailIndex"] = value; }
        }

        public bool IsEditing { get { return EditMode != 0; } }
        public bool IsNewRowEditing { get { return EditMode == 2; } }
        /// <summary>The visible index of the row being edited; -1 when none (also while a new row is edited).</summary>
        public int EditingRowVisibleIndex { get { return EditMode == 1 ? EditIndex : -1; } }
        public int VisibleRowCount { get { return EnsureRows().Count; } }

        public int PageCount
        {
            get
            {
                if (settingsPager.Mode == GridViewPagerMode.ShowAllRecords || settingsPager.PageSize <= 0) return 1;
                return Math.Max(1, (EnsureRows().Count + settingsPager.PageSize - 1) / settingsPager.PageSize);
            }
        }

        // ---- data ----

        protected override IDataSource GetDataSource()
        {
            if (IsBoundUsingDataSourceID) return Dx.FindDataSource(this, DataSourceID);
            return DataSource as IDataSource;
        }

        protected override void PerformSelect()
        {
            if (selecting) return;
            selecting = true;
            try
            {
                if (BeforePerformDataSelect != null) BeforePerformDataSelect(this, EventArgs.Empty);
                OnDataBinding(EventArgs.Empty);
                IEnumerable data = Dx.Select(this, DataSourceID, DataSource);
                rows = Dx.ToList(data);
                itemType = ElementType(data, rows);
                if (AutoGenerateColumns) JoinAutoColumns();
                KeepRows();
                if (preRendering) selectedInPreRender = true;
            }
            finally
            {
                selecting = false;
            }
            RequiresDataBinding = false;
            MarkAsDataBound();
            OnDataBound(EventArgs.Empty);
        }

        protected override void OnDataSourceViewChanged(object sender, EventArgs e)
        {
            base.OnDataSourceViewChanged(sender, e);
            if (!selecting) rows = null;
        }

        List<object> EnsureRows()
        {
            if (rows == null && !selecting && !RestoreRows()) DataBind();
            return rows ?? new List<object>();
        }

        static Type ElementType(IEnumerable data, List<object> list)
        {
            if (list.Count > 0 && list[0] != null) return list[0].GetType();
            if (data == null) return null;
            foreach (Type i in data.GetType().GetInterfaces())
                if (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>)) return i.GetGenericArguments()[0];
            return null;
        }

        string[] KeyFields
        {
            get { return string.IsNullOrEmpty(KeyFieldName) ? new string[0] : KeyFieldName.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries); }
        }

        object KeyOf(object row)
        {
            string[] fields = KeyFields;
            if (row == null || fields.Length == 0) return null;
            if (fields.Length == 1) return Dx.GetField(row, fields[0].Trim());
            object[] key = new object[fields.Length];
            for (int i = 0; i < fields.Length; i++) key[i] = Dx.GetField(row, fields[i].Trim());
            return key;
        }

        OrderedDictionary KeysOf(object key)
        {
            OrderedDictionary keys = new OrderedDictionary();
            string[] fields = KeyFields;
            object[] parts = fields.Length > 1 ? key as object[] : new[] { key };
            for (int i = 0; i < fields.Length; i++) keys[fields[i].Trim()] = parts != null && i < parts.Length ? parts[i] : null;
            return keys;
        }

        OrderedDictionary ValuesOf(object row)
        {
            OrderedDictionary values = new OrderedDictionary();
            foreach (GridViewColumn c in columns)
            {
                GridViewDataColumn d = c as GridViewDataColumn;
                if (d != null && !string.IsNullOrEmpty(d.FieldName) && !values.Contains(d.FieldName)) values[d.FieldName] = Dx.GetField(row, d.FieldName);
            }
            return values;
        }

        public object GetRow(int visibleIndex)
        {
            List<object> list = EnsureRows();
            return visibleIndex >= 0 && visibleIndex < list.Count ? list[visibleIndex] : null;
        }

        /// <summary>The value of one field (object) or of several (object[]) of the row at that visible index; null when there is no such row.</summary>
        public object GetRowValues(int visibleIndex, params string[] fieldNames)
        {
            return ValuesFor(GetRow(visibleIndex), fieldNames);
        }

        /// <summary>The value of one field (object) or of several (object[]) of the row with that key; null when there is no such row.</summary>
        public object GetRowValuesByKeyValue(object keyValue, params string[] fieldNames)
        {
            foreach (object row in EnsureRows())
                if (KeyText(KeyOf(row)) == KeyText(keyValue)) return ValuesFor(row, fieldNames);
            return null;
        }

        static object ValuesFor(object row, string[] fieldNames)
        {
            if (row == null || fieldNames == null || fieldNames.Length == 0) return null;
            if (fieldNames.Length == 1)
            {
                string[] parts = fieldNames[0].Split(';');
                if (parts.Length == 1) return Dx.GetField(row, fieldNames[0]);
                // a compound key (KeyFieldName "A;B") reads as its values joined by '|'
                object[] key = new object[parts.Length];
                for (int i = 0; i < parts.Length; i++) key[i] = Dx.GetField(row, parts[i].Trim());
                return KeyText(key);
            }
            object[] values = new object[fieldNames.Length];
            for (int i = 0; i < fieldNames.Length; i++) values[i] = Dx.GetField(row, fieldNames[i].Trim());
            return values;
        }

        internal static string KeyText(object key)
        {
            object[] parts = key as object[];
            if (parts == null) return Dx.Key(key);
            string[] texts = new string[parts.Length];
            for (int i = 0; i < parts.Length; i++) texts[i] = Dx.Key(parts[i]);
            return string.Join("|", texts);
        }

        /// <summary>The key of the master row whose edit form or detail row holds this grid; null otherwise (or for a new master row).</summary>
        public object GetMasterRowKeyValue()
        {
            for (Control c = Parent; c != null; c = c.Parent)
            {
                IMasterRowContainer container = c as IMasterRowContainer;
                if (container != null) return container.KeyValue;
            }
            return null;
        }

        /// <summary>The rows for an export: every row (all pages), the visible data columns.</summary>
        internal List<object> AllRows { get { return EnsureRows(); } }

        DataSourceView EditableView()
        {
            IDataSource ds = GetDataSource();
            return ds == null ? null : ds.GetView(DataMember ?? "");
        }

        static bool Done(int affected, Exception ex) { return false; }

        /// <summary>As .NET's ObjectDataSource does (Mono's does not), converts the values to the types of the properties of its
        /// DataObjectTypeName (a "12" the page put in NewValues to an int?).</summary>
        static IDictionary ToDataObjectTypes(DataSourceView view, IDictionary values)
        {
            ObjectDataSourceView ods = view as ObjectDataSourceView;
            if (ods == null || string.IsNullOrEmpty(ods.DataObjectTypeName) || values == null) return values;
            Type type = System.Web.Compilation.BuildManager.GetType(ods.DataObjectTypeName, false, true);
            if (type == null) return values;
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(type);
            foreach (object key in new ArrayList(values.Keys))
            {
                PropertyDescriptor pd = properties.Find(key as string ?? "", true);
                if (pd != null) values[key] = Dx.ConvertTo(values[key], pd.PropertyType);
            }
            return values;
        }

        // ---- editing ----

        public void StartEdit(int visibleIndex)
        {
            object row = GetRow(visibleIndex);
            EditMode = 1;
            EditIndex = visibleIndex;
            EditKey = KeyOf(row);
            ResetChildren(true);
        }

        public void AddNewRow()
        {
            EditMode = 2;
            EditIndex = -1;
            EditKey = null;
            ResetChildren(true);
        }

        public void CancelEdit()
        {
            if (EditMode == 0) return;
            EditMode = 0;
            EditIndex = -1;
            EditKey = null;
            ResetChildren(false);
        }

        public void UpdateEdit()
        {
            if (!IsEditing) return;
            EnsureChildControls();
            OrderedDictionary newValues = CollectNewValues();
            DataSourceView view;
            if (IsNewRowEditing)
            {
                ASPxDataInsertingEventArgs args = new ASPxDataInsertingEventArgs(newValues);
                if (RowInserting != null) RowInserting(this, args);
                rows = null;
                if (args.Cancel) return;
                view = EditableView();
                if (view != null && view.CanInsert) view.Insert(ToDataObjectTypes(view, args.NewValues), Done);
            }
            else
            {
                object key = EditKey ?? KeyOf(GetRow(EditIndex));
                OrderedDictionary keys = KeysOf(key);
                ASPxDataUpdatingEventArgs args = new ASPxDataUpdatingEventArgs(keys, ValuesOf(GetRow(EditIndex)), newValues);
                if (RowUpdating != null) RowUpdating(this, args);
                rows = null;
                if (args.Cancel) return;
                view = EditableView();
                if (view != null && view.CanUpdate) view.Update(ToDataObjectTypes(view, args.Keys), ToDataObjectTypes(view, args.NewValues), args.OldValues, Done);
            }
            CancelEdit();
            rows = null;
        }

        public void DeleteRow(int visibleIndex)
        {
            object row = GetRow(visibleIndex);
            if (row == null) return;
            ASPxDataDeletingEventArgs args = new ASPxDataDeletingEventArgs(KeysOf(KeyOf(row)), ValuesOf(row));
            if (RowDeleting != null) RowDeleting(this, args);
            rows = null;
            if (args.Cancel) return;
            DataSourceView view = EditableView();
            if (view != null && view.CanDelete) view.Delete(args.Keys, args.Values, Done);
            rows = null;
        }

        OrderedDictionary CollectNewValues()
        {
            OrderedDictionary values = new OrderedDictionary();
            foreach (KeyValuePair<int, GridViewEditItemTemplateContainer> pair in editContainers)
            {
                GridViewDataColumn column = pair.Value.Column;
                IBindableTemplate bindable = column.EditItemTemplate as IBindableTemplate;
                if (bindable != null) Merge(values, bindable.ExtractValues(pair.Value));
                else if (column.EditItemTemplate == null && !column.ReadOnly && !string.IsNullOrEmpty(column.FieldName))
                {
                    IDxEditor editor = pair.Value.FindControl("ed") as IDxEditor;
                    if (editor != null) values[column.FieldName] = editor.Value;
                }
            }
            IBindableTemplate form = templates.EditForm as IBindableTemplate;
            if (form != null && editForm != null) Merge(values, form.ExtractValues(editForm));
            return values;
        }

        static void Merge(OrderedDictionary target, IOrderedDictionary source)
        {
            if (source == null) return;
            foreach (DictionaryEntry entry in source) target[entry.Key] = entry.Value;
        }

        void ResetChildren(bool bind)
        {
            Controls.Clear();
            ClearChildViewState();
            ChildControlsCreated = false;
            bindEditForm = bind;
            error = null;
        }

        public Control FindEditRowCellTemplateControl(GridViewDataColumn column, string id)
        {
            if (column == null) return null;
            EnsureChildControls();
            GridViewEditItemTemplateContainer container;
            return editContainers.TryGetValue(columns.IndexOf(column), out container) ? container.FindControl(id) : null;
        }

        public Control FindEditFormTemplateControl(string id)
        {
            EnsureChildControls();
            return editForm == null ? null : editForm.FindControl(id);
        }

        public Control FindDetailRowTemplateControl(int visibleIndex, string id)
        {
            EnsureChildControls();
            return detailRow == null || detailRow.VisibleIndex != visibleIndex ? null : detailRow.FindControl(id);
        }

        bool InEditForm(GridViewDataColumn column)
        {
            if (column.EditFormSettings.Visible == DevExpress.Utils.DefaultBoolean.True) return true;
            if (column.EditFormSettings.Visible == DevExpress.Utils.DefaultBoolean.False) return false;
            return column.Visible || column.EditItemTemplate != null;
        }

        object NewDataItem()
        {
            EnsureRows();
            Type t = itemType;
            if (t != null && t != typeof(object) && !t.IsAbstract && !typeof(DataRowView).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                try { return Activator.CreateInstance(t); } catch (Exception) { }
            }
            DataTable table = new DataTable();
            DataRowView sample = rows != null && rows.Count > 0 ? rows[0] as DataRowView : null;
            if (sample != null) foreach (DataColumn dc in sample.Row.Table.Columns) table.Columns.Add(dc.ColumnName, dc.DataType);
            foreach (string f in KeyFields) if (!table.Columns.Contains(f.Trim())) table.Columns.Add(f.Trim());
            foreach (GridViewColumn c in columns)
            {
                GridViewDataColumn d = c as GridViewDataColumn;
                if (d != null && !string.IsNullOrEmpty(d.FieldName) && !table.Columns.Contains(d.FieldName)) table.Columns.Add(d.FieldName);
            }
            table.Rows.Add(table.NewRow());
            return table.DefaultView[0];
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            editContainers.Clear();
            editForm = null;
            detailRow = null;
            int mode = EditMode;
            if (mode != 0)
            {
                int index = mode == 1 ? EditIndex : -1;
                object key = mode == 1 ? EditKey : null;
                object item = bindEditForm ? (mode == 1 ? GetRow(index) : NewDataItem()) : null;
                for (int i = 0; i < columns.Count; i++)
                {
                    GridViewDataColumn column = columns[i] as GridViewDataColumn;
                    if (column == null || !InEditForm(column)) continue;
                    GridViewEditItemTemplateContainer container = new GridViewEditItemTemplateContainer(this, column, index, key, item);
                    container.ID = "ec" + i.ToString(CultureInfo.InvariantCulture);
                    IDxEditor editor = null;
                    if (column.EditItemTemplate != null) column.EditItemTemplate.InstantiateIn(container);
                    else
                    {
                        editor = column.CreateDefaultEditor();
                        Control control = (Control)editor;
                        control.ID = "ed";
                        if (column.ReadOnly) editor.ReadOnly = true;
                        container.Controls.Add(control);
                    }
                    Controls.Add(container);
                    editContainers[i] = container;
                    if (bindEditForm && item != null)
                    {
                        container.DataBind();
                        if (editor != null) editor.Value = Dx.GetField(item, column.FieldName);
                    }
                    if (editor != null && CellEditorInitialize != null)
                        CellEditorInitialize(this, new ASPxGridViewEditorEventArgs(column, editor));
                }
                if (templates.EditForm != null)
                {
                    editForm = new GridViewEditFormTemplateContainer(this, index, key, item);
                    editForm.ID = "ef";
                    templates.EditForm.InstantiateIn(editForm);
                    Controls.Add(editForm);
                    if (bindEditForm && item != null) editForm.DataBind();
                }
            }
            int detail = DetailIndex;
            if (detail >= 0 && templates.DetailRow != null)
            {
                object item = bindDetailRow ? GetRow(detail) : null;
                detailRow = new GridViewDetailRowTemplateContainer(this, detail, ViewState["DetailKey"], item);
                detailRow.ID = "dr";
                templates.DetailRow.InstantiateIn(detailRow);
                Controls.Add(detailRow);
                if (item != null) detailRow.DataBind();
            }
            itemHolder = new PlaceHolder { ID = "di", EnableViewState = false };
            Controls.Add(itemHolder);
            builtFor = null;
            if ((rows == null && RestoreRows()) || restored) FillItems();
            bindEditForm = bindDetailRow = false;
            ChildControlsCreated = true;
        }

        protected override void LoadViewState(object savedState)
        {
            object[] state = savedState as object[];
            if (state != null && state.Length == 2)
            {
                base.LoadViewState(state[0]);
                columns.LoadViewState(state[1]);
            }
            else base.LoadViewState(savedState);
            if (ChildControlsCreated) { Controls.Clear(); ChildControlsCreated = false; }
        }

        protected override object SaveViewState()
        {
            return new object[] { base.SaveViewState(), columns.SaveViewState() };
        }

        protected override void TrackViewState()
        {
            base.TrackViewState();
            columns.TrackViewState();
        }

        // ---- postback commands ----

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            string argument = eventArgument ?? "";
            int bar = argument.IndexOf('|');
            string command = bar < 0 ? argument : argument.Substring(0, bar);
            string parameter = bar < 0 ? "" : argument.Substring(bar + 1);
            try
            {
                switch (command)
                {
                    case "STARTEDIT": StartEdit(int.Parse(parameter, CultureInfo.InvariantCulture)); break;
                    case "ADDNEW": AddNewRow(); break;
                    case "UPDATE": UpdateEdit(); break;
                    case "CANCEL": CancelEdit(); break;
                    case "DELETE": DeleteRow(int.Parse(parameter, CultureInfo.InvariantCulture)); break;
                    case "PAGE": PageIndex = int.Parse(parameter, CultureInfo.InvariantCulture); break;
                    case "DETAILROW": ToggleDetailRow(int.Parse(parameter, CultureInfo.InvariantCulture)); break;
                    case "SELECT": Selection.SelectRow(int.Parse(parameter, CultureInfo.InvariantCulture)); break;
                    case "UNSELECT": Selection.UnselectRow(int.Parse(parameter, CultureInfo.InvariantCulture)); break;
                    case "SELECTALL": Selection.SelectAll(); break;
                    case "UNSELECTALL": Selection.UnselectAll(); break;
                    case "CUSTOMCALLBACK": RaiseCustomCallback(parameter); break;
                    case "CUSTOMBUTTON": RaiseCustomButton(parameter); break;
                    default: RaiseCustomCallback(argument); break;
                }
            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                error = Dx.UnwrapMessage(ex);
            }
        }

        void RaiseCustomCallback(string parameter)
        {
            if (CustomCallback != null) CustomCallback(this, new ASPxGridViewCustomCallbackEventArgs(parameter));
            rows = null;
        }

        void ToggleDetailRow(int visibleIndex)
        {
            int old = DetailIndex;
            Controls.Clear();
            ClearChildViewState();
            ChildControlsCreated = false;
            bindEditForm = false;
            if (old == visibleIndex) { DetailIndex = -1; ViewState.Remove("DetailKey"); return; }
            DetailIndex = visibleIndex;
            ViewState["DetailKey"] = KeyOf(GetRow(visibleIndex));
            bindDetailRow = true;
        }

        // ---- rendering ----

        protected override void OnPreRender(EventArgs e)
        {
            preRendering = true;
            base.OnPreRender(e);
            if (!selectedInPreRender && !restored) { rows = null; EnsureRows(); }
            int pages = PageCount;
            if (PageIndex >= pages) PageIndex = pages - 1;
            BuildItemTemplates();
            Dx.PostBack(this, "");
        }

        void BuildItemTemplates()
        {
            EnsureChildControls();
            if (builtFor == null || builtFor != rows) FillItems();
        }

        /// <summary>The DataItemTemplate controls of the rows shown (built once for a row list, so they keep the values posted to them).</summary>
        void FillItems()
        {
            builtFor = rows;
            itemHolder.Controls.Clear();
            itemContainers.Clear();
            int start, end;
            PageRange(out start, out end);
            for (int i = 0; i < columns.Count; i++)
            {
                GridViewDataColumn column = columns[i] as GridViewDataColumn;
                if (column == null || column.DataItemTemplate == null || !column.Visible) continue;
                for (int r = start; r < end; r++)
                {
                    GridViewDataItemTemplateContainer container = new GridViewDataItemTemplateContainer(this, column, r, KeyOf(rows[r]), rows[r]);
                    container.ID = "c" + i.ToString(CultureInfo.InvariantCulture) + "_" + r.ToString(CultureInfo.InvariantCulture);
                    column.DataItemTemplate.InstantiateIn(container);
                    itemHolder.Controls.Add(container);
                    container.DataBind();
                    itemContainers[i + "_" + r] = container;
                }
            }
        }

        void PageRange(out int start, out int end)
        {
            int count = EnsureRows().Count;
            if (settingsPager.Mode == GridViewPagerMode.ShowAllRecords || settingsPager.PageSize <= 0) { start = 0; end = count; return; }
            start = Math.Min(count, PageIndex * settingsPager.PageSize);
            end = Math.Min(count, start + settingsPager.PageSize);
        }

        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Div; } }

        List<GridViewColumn> VisibleColumns
        {
            get
            {
                List<GridViewColumn> list = new List<GridViewColumn>();
                foreach (GridViewColumn c in columns) if (c.Visible && !(c is GridViewBandColumn)) list.Add(c); else if (c.Visible) foreach (GridViewColumn b in ((GridViewBandColumn)c).Columns) if (b.Visible) list.Add(b);
                if (list.Count == 0 && columns.Count == 0 && AutoGenerateColumns) list.AddRange(AutoColumns());
                return list;
            }
        }

        List<GridViewColumn> AutoColumns()
        {
            List<GridViewColumn> list = new List<GridViewColumn>();
            object sample = rows != null && rows.Count > 0 ? rows[0] : null;
            if (sample == null) return list;
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(sample))
                list.Add(new GridViewDataTextColumn { FieldName = pd.Name });
            return list;
        }

        string Link(string argument, string text)
        {
            return "<a href=\"" + HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(this, argument)) + "\">"
                + HttpUtility.HtmlEncode(text) + "</a>";
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            List<object> list = EnsureRows();
            List<GridViewColumn> visible = VisibleColumns;
            bool detailToggle = settingsDetail.ShowDetailRow && templates.DetailRow != null;
            int span = Math.Max(1, visible.Count + (detailToggle ? 1 : 0));
            Dictionary<GridViewColumn, IDictionary<string, string>> lookups = new Dictionary<GridViewColumn, IDictionary<string, string>>();
            foreach (GridViewColumn c in visible)
                if (c is GridViewDataComboBoxColumn) lookups[c] = ((GridViewDataComboBoxColumn)c).BuildLookup(this);

            writer.Write("<table class=\"dxgvTable\" border=\"1\" cellspacing=\"0\" cellpadding=\"3\">");
            writer.Write("<tr class=\"dxgvHeader\">");
            if (detailToggle) writer.Write("<th></th>");
            foreach (GridViewColumn c in visible)
            {
                GridViewCommandColumn command = c as GridViewCommandColumn;
                writer.Write("<th>" + HttpUtility.HtmlEncode(c.HeaderText));
                if (command != null && command.ShowNewButtonInHeader) writer.Write(" " + Link("ADDNEW", "New"));
                writer.Write("</th>");
            }
            writer.Write("</tr>");

            if (IsNewRowEditing) RenderEditFormRow(writer, span);
            int start, end;
            PageRange(out start, out end);
            if (list.Count == 0) writer.Write("<tr class=\"dxgvEmptyDataRow\"><td colspan=\"" + span + "\">No data to display</td></tr>");
            bool editShown = false;
            for (int r = start; r < end; r++)
            {
                object row = list[r];
                writer.Write("<tr class=\"dxgvDataRow\"" + PrepareRow(row) + " data-visible-index=\"" + r + "\" data-key=\"" + HttpUtility.HtmlAttributeEncode(KeyText(KeyOf(row))) + "\">");
                if (detailToggle) writer.Write("<td>" + Link("DETAILROW|" + r, DetailIndex == r ? "-" : "+") + "</td>");
                for (int i = 0; i < visible.Count; i++)
                {
                    GridViewColumn c = visible[i];
                    string cell = PrepareCell(c, r, row);
                    writer.Write("<td" + cell + ">");
                    GridViewCommandColumn command = c as GridViewCommandColumn;
                    GridViewDataColumn data = c as GridViewDataColumn;
                    if (command != null && cell != null)
                    {
                        List<string> links = new List<string>();
                        if (command.ShowSelectCheckbox)
                        {
                            string key = KeyText(KeyOf(row));
                            links.Add("<input type=\"checkbox\" name=\"" + HttpUtility.HtmlAttributeEncode(UniqueID + "$sel") + "\" value=\""
                                + HttpUtility.HtmlAttributeEncode(key) + "\"" + (SelectedKeys.Contains(key) ? " checked=\"checked\"" : "") + " />");
                        }
                        if (command.ShowEditButton) links.Add(Link("STARTEDIT|" + r, "Edit"));
                        if (command.ShowDeleteButton) links.Add(Link("DELETE|" + r, "Delete"));
                        foreach (GridViewCommandColumnCustomButton b in command.CustomButtons) links.Add(Link("CUSTOMBUTTON|" + b.ID + "|" + r, b.Text ?? b.ID));
                        writer.Write(string.Join(" ", links.ToArray()));
                    }
                    else if (data != null)
                    {
                        GridViewDataItemTemplateContainer container;
                        if (itemContainers.TryGetValue(columns.IndexOf(c) + "_" + r, out container)) container.RenderControl(writer);
                        else
                        {
                            IDictionary<string, string> lookup;
                            lookups.TryGetValue(c, out lookup);
                            string text = data.GetDisplayText(Dx.GetField(row, data.FieldName), lookup);
                            if (preparedText != null) writer.Write(preparedText);
                            else
                            writer.Write(data is GridViewDataTextColumn && !((GridViewDataTextColumn)data).PropertiesEdit.EncodeHtml ? text : HttpUtility.HtmlEncode(text));
                        }
                    }
                    writer.Write("</td>");
                }
                writer.Write("</tr>");
                if (EditMode == 1 && EditIndex == r) { RenderEditFormRow(writer, span); editShown = true; }
                if (detailRow != null && DetailIndex == r)
                {
                    writer.Write("<tr class=\"dxgvDetailRow\"><td colspan=\"" + span + "\">");
                    detailRow.RenderControl(writer);
                    writer.Write("</td></tr>");
                }
            }
            if (EditMode == 1 && !editShown) RenderEditFormRow(writer, span);
            if (Settings.ShowFooter) RenderFooter(writer, list, visible, detailToggle);
            writer.Write("</table>");
            bool checkboxes = false;
            foreach (GridViewColumn c in visible) checkboxes |= c is GridViewCommandColumn && ((GridViewCommandColumn)c).ShowSelectCheckbox;
            if (checkboxes)
            {
                List<string> shown = new List<string>();
                for (int r = start; r < end; r++) shown.Add(KeyText(KeyOf(list[r])));
                writer.Write("<input type=\"hidden\" name=\"" + HttpUtility.HtmlAttributeEncode(UniqueID) + "\" value=\"" + HttpUtility.HtmlAttributeEncode(string.Join("\n", shown.ToArray())).Replace("\n", "&#10;") + "\" />");
            }

            int pages = PageCount;
            if (pages > 1)
            {
                writer.Write("<div class=\"dxgvPager\">");
                for (int p = 0; p < pages; p++)
                    writer.Write(p == PageIndex ? "<b>" + (p + 1) + "</b> " : Link("PAGE|" + p, (p + 1).ToString(CultureInfo.InvariantCulture)) + " ");
                writer.Write("</div>");
            }
            Dx.RenderValue(writer, "error", error);
            Dx.RenderJSProperties(writer, jsProperties);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            string uid = Dx.JsString(UniqueID);
            Dx.RenderClientObject(writer, this, ClientInstanceName,
                "StartEditRow:function(i){__doPostBack(" + uid + ",'STARTEDIT|'+i);},"
                + "AddNewRow:function(){__doPostBack(" + uid + ",'ADDNEW');},"
                + "UpdateEdit:function(){__doPostBack(" + uid + ",'UPDATE');},"
                + "CancelEdit:function(){__doPostBack(" + uid + ",'CANCEL');},"
                + "DeleteRow:function(i){__doPostBack(" + uid + ",'DELETE|'+i);},"
                + "GotoPage:function(i){__doPostBack(" + uid + ",'PAGE|'+i);},"
                + "SelectRows:function(){__doPostBack(" + uid + ",'SELECTALL');},"
                + "UnselectRows:function(){__doPostBack(" + uid + ",'UNSELECTALL');},"
                + "Refresh:function(){__doPostBack(" + uid + ",'CUSTOMCALLBACK|');}");
        }

        void RenderEditFormRow(HtmlTextWriter writer, int span)
        {
            EnsureChildControls();
            writer.Write("<tr class=\"dxgvEditFormRow\"><td colspan=\"" + span + "\">");
            if (editForm != null)
            {
                bool editors = HasReplacement(editForm, GridViewTemplateReplacementType.EditFormEditors);
                bool buttons = HasReplacement(editForm, GridViewTemplateReplacementType.EditFormUpdateButton);
                if (!editors) RenderEditors(writer);
                editForm.RenderControl(writer);
                if (!buttons) RenderEditButtons(writer);
            }
            else
            {
                RenderEditors(writer);
                RenderEditButtons(writer);
            }
            writer.Write("</td></tr>");
        }

        static bool HasReplacement(Control root, GridViewTemplateReplacementType type)
        {
            foreach (Control c in root.Controls)
            {
                ASPxGridViewTemplateReplacement r = c as ASPxGridViewTemplateReplacement;
                if (r != null && (r.ReplacementType == type || r.ReplacementType == GridViewTemplateReplacementType.EditFormContent)) return true;
                if (!(c is ASPxGridView) && HasReplacement(c, type)) return true;
            }
            return false;
        }

        internal void RenderReplacement(HtmlTextWriter writer, GridViewTemplateReplacementType type)
        {
            switch (type)
            {
                case GridViewTemplateReplacementType.EditFormEditors: RenderEditors(writer); break;
                case GridViewTemplateReplacementType.EditFormUpdateButton: writer.Write(Link("UPDATE", "Update")); break;
                case GridViewTemplateReplacementType.EditFormCancelButton: writer.Write(Link("CANCEL", "Cancel")); break;
                default: RenderEditors(writer); RenderEditButtons(writer); break;
            }
        }

        void RenderEditors(HtmlTextWriter writer)
        {
            writer.Write("<table class=\"dxgvEditForm\">");
            foreach (KeyValuePair<int, GridViewEditItemTemplateContainer> pair in editContainers)
            {
                GridViewDataColumn column = pair.Value.Column;
                writer.Write("<tr><td class=\"dxgvEditCaption\">" + HttpUtility.HtmlEncode(column.HeaderText) + "</td><td>");
                pair.Value.RenderControl(writer);
                writer.Write("</td></tr>");
            }
            writer.Write("</table>");
        }

        void RenderEditButtons(HtmlTextWriter writer)
        {
            writer.Write("<div class=\"dxgvEditButtons\">" + Link("UPDATE", "Update") + " " + Link("CANCEL", "Cancel") + "</div>");
        }

        public event ASPxGridViewCustomButtonCallbackEventHandler CustomButtonCallback;
        public event ASPxGridViewTableCommandCellEventHandler HtmlCommandCellPrepared;
        public event ASPxGridViewTableRowEventHandler HtmlRowPrepared;
        public event ASPxGridViewTableDataCellEventHandler HtmlDataCellPrepared;
        /// <summary>Declared for the markup's wiring: the stand-in has no custom summaries, so it is never raised.</summary>
        public event DevExpress.Data.CustomSummaryEventHandler CustomSummaryCalculate;

        /// <summary>The visible index of the focused row: the row whose custom button was clicked last; -1 when none.</summary>
        public int FocusedRowIndex
        {
            get { object o = ViewState["FocusedRowIndex"]; return o == null ? -1 : (int)o; }
            set { ViewState["FocusedRowIndex"] = value; }
        }

        /// <summary>"buttonId|visibleIndex": focuses the row and raises CustomButtonCallback.</summary>
        void RaiseCustomButton(string parameter)
        {
            int bar = parameter.LastIndexOf('|');
            int index = int.Parse(parameter.Substring(bar + 1), CultureInfo.InvariantCulture);
            FocusedRowIndex = index;
            if (CustomButtonCallback != null) CustomButtonCallback(this, new ASPxGridViewCustomButtonCallbackEventArgs(parameter.Substring(0, bar)));
            rows = null;
        }

        static string Style(System.Drawing.Color fore, System.Drawing.Color back)
        {
            string style = (fore.IsEmpty ? "" : "color:" + System.Drawing.ColorTranslator.ToHtml(fore) + ";")
                + (back.IsEmpty ? "" : "background-color:" + System.Drawing.ColorTranslator.ToHtml(back) + ";");
            return style.Length == 0 ? "" : " style=\"" + style + "\"";
        }

        /// <summary>Raises HtmlRowPrepared for a data row; the style of the row it set.</summary>
        string PrepareRow(object row)
        {
            if (HtmlRowPrepared == null) return "";
            ASPxGridViewTableRowEventArgs args = new ASPxGridViewTableRowEventArgs(GridViewRowType.Data, row);
            HtmlRowPrepared(this, args);
            return Style(args.Row.ForeColor, args.Row.BackColor);
        }

        /// <summary>Raises HtmlCommandCellPrepared or HtmlDataCellPrepared for a cell; the style of the cell it set, or null when
        /// a command cell was hidden (its commands are not rendered).</summary>
        string PrepareCell(GridViewColumn column, int visibleIndex, object row)
        {
            TableCell cell = new TableCell();
            GridViewCommandColumn command = column as GridViewCommandColumn;
            GridViewDataColumn data = column as GridViewDataColumn;
            if (command != null && HtmlCommandCellPrepared != null)
            {
                HtmlCommandCellPrepared(this, new ASPxGridViewTableCommandCellEventArgs(command, visibleIndex, cell));
                if (!cell.Visible) return null;
            }
            preparedText = null;
            if (data != null && HtmlDataCellPrepared != null)
                HtmlDataCellPrepared(this, new ASPxGridViewTableDataCellEventArgs(data, cell, row));
            if (cell.Text.Length > 0) preparedText = cell.Text;
            return Style(cell.ForeColor, cell.BackColor);
        }

        readonly ASPxGridViewSettings settings = new ASPxGridViewSettings();
        readonly ASPxSummaryItemCollection totalSummary = new ASPxSummaryItemCollection();

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ASPxGridViewSettings Settings { get { return settings; } }

        /// <summary>The totals of the footer (Settings.ShowFooter), each under the column ShowInColumn (or FieldName) names.</summary>
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ASPxSummaryItemCollection TotalSummary { get { return totalSummary; } }

        /// <summary>Raised when a column's header filter list is filled (there is no header filter list here).</summary>
        public event ASPxGridViewHeaderFilterEventHandler HeaderFilterFillItems
        {
            add { Events.AddHandler(headerFilterFillItems, value); }
            remove { Events.RemoveHandler(headerFilterFillItems, value); }
        }

        static readonly object headerFilterFillItems = new object();

        void RenderFooter(HtmlTextWriter writer, List<object> list, List<GridViewColumn> visible, bool detailToggle)
        {
            writer.Write("<tr class=\"dxgvFooter\">");
            if (detailToggle) writer.Write("<td></td>");
            foreach (GridViewColumn c in visible)
            {
                GridViewDataColumn data = c as GridViewDataColumn;
                List<string> texts = new List<string>();
                foreach (ASPxSummaryItem item in totalSummary)
                {
                    string column = string.IsNullOrEmpty(item.ShowInColumn) ? item.FieldName : item.ShowInColumn;
                    if (data != null && (column == data.FieldName || column == data.Name)) texts.Add(item.Compute(list));
                }
                writer.Write("<td>" + HttpUtility.HtmlEncode(string.Join(" ", texts.ToArray())) + "</td>");
            }
            writer.Write("</tr>");
        }

        readonly List<GridViewColumn> autoColumns = new List<GridViewColumn>();
        string preparedText;

        /// <summary>With AutoGenerateColumns and no declared columns: the bound rows' fields join Columns, in order
        /// (VisibleIndex 0, 1, ...), replacing those of the previous binding.</summary>
        void JoinAutoColumns()
        {
            foreach (GridViewColumn c in autoColumns) columns.Remove(c);
            autoColumns.Clear();
            if (columns.Count > 0) return;
            foreach (GridViewColumn c in AutoColumns())
            {
                c.VisibleIndex = autoColumns.Count;
                autoColumns.Add(c);
                columns.Add(c);
            }
        }

        List<object> builtFor;
        bool restored;

        /// <summary>The control of a DataItemTemplate cell (column, row at that visible index) by its ID; null when none.</summary>
        public Control FindRowCellTemplateControl(int visibleIndex, GridViewDataColumn column, string id)
        {
            if (column == null) return null;
            EnsureChildControls();
            EnsureRows();
            if (builtFor == null || builtFor != rows) FillItems();
            GridViewDataItemTemplateContainer container;
            return itemContainers.TryGetValue(columns.IndexOf(column) + "_" + visibleIndex, out container) ? container.FindControl(id) : null;
        }

        /// <summary>A grid bound in code (DataSource) keeps the simple values of its rows in ViewState, so that it shows them
        /// again after a postback that does not bind it.</summary>
        void KeepRows()
        {
            restored = false;
            if (IsBoundUsingDataSourceID) return;
            if (DataSource == null) { ViewState.Remove("Rows"); return; }
            List<string> names = new List<string>();
            List<PropertyDescriptor> props = new List<PropertyDescriptor>();
            DataRowView first = rows.Count > 0 ? rows[0] as DataRowView : null;
            if (first != null) foreach (DataColumn c in first.Row.Table.Columns) names.Add(c.ColumnName);
            else if (rows.Count > 0 && rows[0] != null)
                foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(rows[0]))
                {
                    Type t = Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType;
                    if (t.IsPrimitive || t == typeof(string) || t == typeof(DateTime) || t == typeof(decimal)) { names.Add(pd.Name); props.Add(pd); }
                }
            object[] data = new object[rows.Count];
            for (int r = 0; r < rows.Count; r++)
            {
                object[] values = new object[names.Count];
                for (int i = 0; i < names.Count; i++) values[i] = first != null ? Dx.GetField(rows[r], names[i]) : (rows[r] == null ? null : props[i].GetValue(rows[r]));
                data[r] = values;
            }
            ViewState["Rows"] = new object[] { names.ToArray(), data };
        }

        bool RestoreRows()
        {
            object[] saved = ViewState["Rows"] as object[];
            if (IsBoundUsingDataSourceID || DataSource != null || saved == null) return false;
            string[] names = (string[])saved[0];
            object[] data = (object[])saved[1];
            DataTable table = new DataTable();
            for (int i = 0; i < names.Length; i++)
            {
                Type type = typeof(object);
                foreach (object[] values in data) if (values[i] != null) { type = values[i].GetType(); break; }
                table.Columns.Add(names[i], type);
            }
            foreach (object[] values in data)
            {
                object[] row = new object[values.Length];
                for (int i = 0; i < values.Length; i++) row[i] = values[i] ?? DBNull.Value;
                table.Rows.Add(row);
            }
            rows = new List<object>();
            foreach (DataRowView view in table.DefaultView) rows.Add(view);
            itemType = typeof(DataRowView);
            restored = true;
            return true;
        }
    }
}
