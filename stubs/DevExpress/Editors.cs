// Stand-in for DevExpress editors (commercial, not served here): only the members this site uses, rendered as plain HTML controls.
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    public class ValidationEventArgs : EventArgs
    {
        public bool IsValid { get; set; }
        public string ErrorText { get; set; }
        public object Value { get; set; }
    }

    public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);

    /// <summary>A text editor that takes part in the page's validation through its Validation event.</summary>
    public class ASPxTextBox : TextBox, IValidator, IDxEditor
    {
        public event EventHandler<ValidationEventArgs> Validation;
        public string ErrorMessage { get; set; }
        public bool IsValid { get; set; } = true;
        public string ClientInstanceName { get; set; }
        public string NullText { get; set; }

        public virtual object Value
        {
            get { return string.IsNullOrEmpty(Text) ? null : Text; }
            set { Text = value == null || value is DBNull ? "" : Convert.ToString(value, CultureInfo.CurrentCulture); }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Page.Validators.Add(this);
        }

        public void Validate()
        {
            if (Validation == null) return;
            var args = new ValidationEventArgs { IsValid = true, Value = Value };
            Validation(this, args);
            IsValid = args.IsValid;
            ErrorMessage = args.ErrorText;
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(NullText)) writer.AddAttribute("placeholder", NullText);
            base.AddAttributesToRender(writer);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            if (!IsValid)
                writer.Write("<span class=\"dxeError\">" + HttpUtility.HtmlEncode(ErrorMessage) + "</span>");
        }
    }

    public class ASPxButtonEdit : ASPxTextBox { }

    /// <summary>A multi-line text editor.</summary>
    public class ASPxMemo : ASPxTextBox
    {
        public ASPxMemo() { TextMode = TextBoxMode.MultiLine; }

        // Written by hand: Mono indents the text after <textarea>, which would add a tab on every postback.
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<textarea name=\"" + HttpUtility.HtmlAttributeEncode(UniqueID) + "\" id=\"" + ClientID + "\""
                + (Rows > 0 ? " rows=\"" + Rows + "\"" : "") + (Columns > 0 ? " cols=\"" + Columns + "\"" : "")
                + (ReadOnly ? " readonly=\"readonly\"" : "") + (Enabled ? "" : " disabled=\"disabled\"")
                + (string.IsNullOrEmpty(NullText) ? "" : " placeholder=\"" + HttpUtility.HtmlAttributeEncode(NullText) + "\"")
                + ">\r\n" + HttpUtility.HtmlEncode(Text) + "</textarea>");
        }
    }

    public class ASPxLabel : Label { }

    /// <summary>A button; with CausesValidation it raises Click only when the page is valid.
    /// AutoPostBack="false" makes it a plain client button that runs only OnClientClick.</summary>
    public class ASPxButton : Button
    {
        [DefaultValue(true)]
        public bool AutoPostBack
        {
            get { object o = ViewState["AutoPostBack"]; return o == null || (bool)o; }
            set { ViewState["AutoPostBack"] = value; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (AutoPostBack) { base.AddAttributesToRender(writer); return; }
            string script = OnClientClick;
            bool submit = UseSubmitBehavior;
            OnClientClick = (string.IsNullOrEmpty(script) ? "" : script.TrimEnd(';') + ";") + "return false;";
            UseSubmitBehavior = false;
            base.AddAttributesToRender(writer);
            OnClientClick = script;
            UseSubmitBehavior = submit;
        }

        protected override void RaisePostBackEvent(string eventArgument)
        {
            if (CausesValidation)
            {
                Page.Validate(ValidationGroup);
                if (!Page.IsValid) return;
            }
            OnClick(EventArgs.Empty);
            OnCommand(new CommandEventArgs(CommandName, CommandArgument));
        }

        public string ClientInstanceName { get; set; }

        readonly ButtonClientSideEvents clientSideEvents = new ButtonClientSideEvents();

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonClientSideEvents ClientSideEvents { get { return clientSideEvents; } }

        /// <summary>ClientSideEvents.Click ("function (s, e) {...}") runs on a click, before OnClientClick.</summary>
        protected override void Render(HtmlTextWriter writer)
        {
            string script = OnClientClick;
            if (!string.IsNullOrEmpty(clientSideEvents.Click)) OnClientClick = "(" + clientSideEvents.Click + ")(this, {});" + script;
            base.Render(writer);
            OnClientClick = script;
        }
    }

    public class ButtonClientSideEvents
    {
        public string Click { get; set; }
    }

    /// <summary>A check box; Value is its Checked state as an object (for data binding).</summary>
    public class ASPxCheckBox : CheckBox, IDxEditor
    {
        public bool ReadOnly
        {
            get { object o = ViewState["ReadOnly"]; return o != null && (bool)o; }
            set { ViewState["ReadOnly"] = value; }
        }

        public object Value
        {
            get { return Checked; }
            set { Checked = value != null && !(value is DBNull) && Convert.ToBoolean(value, CultureInfo.InvariantCulture); }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (ReadOnly) InputAttributes["onclick"] = "return false;";
            base.Render(writer);
        }

        /// <summary>A box created again while the page loads (a repeater bound again in a Load handler) takes its posted state:
        /// the post data went to the box it replaces. Boxes made after the page's Load keep what the code gives them.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!Page.IsPostBack || Context.Items["dx.loadComplete"] != null) return;
            Page.LoadComplete -= PageLoadComplete;
            Page.LoadComplete += PageLoadComplete;
            if (!string.IsNullOrEmpty(Page.Request.Form[UniqueID])) Checked = true;
        }

        static void PageLoadComplete(object sender, EventArgs e) { System.Web.HttpContext.Current.Items["dx.loadComplete"] = true; }
    }

    public enum EditFormat { Date, DateTime, Time, Custom }

    /// <summary>A date editor: a text input holding the date as yyyy-MM-dd (or EditFormatString), parsed back on postback.</summary>
    public class ASPxDateEdit : TextBox, IDxEditor
    {
        static readonly string[] Formats = { "yyyy-MM-dd", "yyyy-MM-dd HH:mm", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm", "yyyy-MM", "dd/MM/yyyy", "MM/yyyy" };

        public string DisplayFormatString { get; set; }
        public string EditFormatString { get; set; }
        public EditFormat EditFormat { get; set; }
        public string ClientInstanceName { get; set; }

        /// <summary>The date, or DateTime.MinValue when empty.</summary>
        public DateTime Date
        {
            get { object o = ViewState["Date"]; return o == null ? DateTime.MinValue : (DateTime)o; }
            set { ViewState.Remove("Text"); if (value == DateTime.MinValue) ViewState.Remove("Date"); else ViewState["Date"] = value; }
        }

        public object Value
        {
            get { return ViewState["Date"]; }
            set
            {
                if (value == null || value is DBNull) { ViewState.Remove("Date"); ViewState.Remove("Text"); return; }
                if (value is DateTime) { Date = (DateTime)value; return; }
                Text = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        string CurrentFormat
        {
            get
            {
                string f = !string.IsNullOrEmpty(EditFormatString) ? EditFormatString : DisplayFormatString;
                if (string.IsNullOrEmpty(f)) return EditFormat == EditFormat.DateTime ? "yyyy-MM-dd HH:mm" : "yyyy-MM-dd";
                int start = f.IndexOf("{0:", StringComparison.Ordinal);
                if (start >= 0) f = f.Substring(start + 3).TrimEnd('}');
                return f;
            }
        }

        public override string Text
        {
            get { object o = ViewState["Date"]; return o == null ? (ViewState["Text"] as string ?? "") : ((DateTime)o).ToString(CurrentFormat, CultureInfo.InvariantCulture); }
            set
            {
                DateTime d;
                string s = (value ?? "").Trim();
                ViewState["Text"] = s; // what was posted, even when it is not a date
                if (s.Length == 0) ViewState.Remove("Date");
                else if (DateTime.TryParseExact(s, CurrentFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                    || DateTime.TryParseExact(s, Formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                    || DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                    || DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out d))
                    ViewState["Date"] = d;
                else ViewState.Remove("Date");
            }
        }

        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            if (posted == null || ReadOnly || !Enabled) return false;
            string old = Text;
            Text = posted;
            return old != Text;
        }
    }

    public class BinaryImageEditingSettings
    {
        public bool Enabled { get; set; }
    }

    /// <summary>An image shown from bytes kept in ViewState. With EditingSettings-Enabled="true" it also takes an uploaded file.</summary>
    public class ASPxBinaryImage : Image, IDxEditor
    {
        readonly BinaryImageEditingSettings editingSettings = new BinaryImageEditingSettings();

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BinaryImageEditingSettings EditingSettings { get { return editingSettings; } }

        /// <summary>Accepted for compatibility: the bytes are always kept in ViewState.</summary>
        public bool StoreContentBytesInViewState { get; set; }
        public bool ReadOnly { get; set; }

        public byte[] ContentBytes
        {
            get { return posted ?? ViewState["Bytes"] as byte[]; }
            set { if (value == null || value.Length == 0) ViewState.Remove("Bytes"); else ViewState["Bytes"] = value; }
        }

        public object Value
        {
            get { return ContentBytes; }
            set { ContentBytes = value as byte[]; }
        }

        bool AcceptsUpload { get { return editingSettings.Enabled && !ReadOnly; } }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (AcceptsUpload && Page != null && Page.IsPostBack)
            {
                HttpPostedFile file = Page.Request.Files[UniqueID];
                if (file != null && file.ContentLength > 0)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        file.InputStream.CopyTo(ms);
                        ContentBytes = posted = ms.ToArray();
                        uploadedFileName = Path.GetFileName(file.FileName.Replace('\\', '/'));
                    }
                }
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (AcceptsUpload && Page != null && Page.Form != null) Page.Form.Enctype = "multipart/form-data";
        }

        protected override void Render(HtmlTextWriter writer)
        {
            byte[] bytes = ContentBytes;
            writer.Write("<span id=\"" + ClientID + "\" class=\"dxBinaryImage\">");
            if (bytes != null)
            {
                string mime = bytes.Length > 3 && bytes[0] == 0x89 && bytes[1] == 0x50 ? "image/png"
                    : bytes.Length > 3 && bytes[0] == 0x47 && bytes[1] == 0x49 ? "image/gif" : "image/jpeg";
                writer.Write("<img src=\"data:" + mime + ";base64," + Convert.ToBase64String(bytes) + "\" alt=\"\" />");
            }
            if (AcceptsUpload)
                writer.Write("<input type=\"file\" name=\"" + HttpUtility.HtmlAttributeEncode(UniqueID) + "\""
                    + (string.IsNullOrEmpty(clientSideEvents.ValueChanged) ? "" : " onchange=\"" + HttpUtility.HtmlAttributeEncode("(" + clientSideEvents.ValueChanged + ")(this, {});") + "\"") + " />");
            writer.Write("</span>");
        }

        string uploadedFileName = "";

        /// <summary>The name of the image file posted now; "" when none came with this post.</summary>
        public string GetUploadedFileName() { return uploadedFileName; }

        readonly BinaryImageClientSideEvents clientSideEvents = new BinaryImageClientSideEvents();

        /// <summary>ValueChanged ("function (s, e) {...}") runs when a file is chosen in the upload input.</summary>
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BinaryImageClientSideEvents ClientSideEvents { get { return clientSideEvents; } }

        /// <summary>The file posted with this request: it wins over a value bound later in the request (a template rebound on load).</summary>
        byte[] posted;
    }

    public class BinaryImageClientSideEvents
    {
        public string ValueChanged { get; set; }
    }

    [ParseChildren(false), PersistChildren(true)]
    public class ASPxPanel : Panel { }

    [ParseChildren(false), PersistChildren(true)]
    public class ASPxFormLayout : Panel
    {
        /// <summary>The layout item of that Name inside the layout; null when none.</summary>
        public LayoutItem FindItemOrGroupByName(string name)
        {
            return Find(this, name);
        }

        static LayoutItem Find(Control parent, string name)
        {
            foreach (Control c in parent.Controls)
            {
                LayoutItem item = c as LayoutItem;
                if (item != null && item.Name == name) return item;
                LayoutItem found = Find(c, name);
                if (found != null) return found;
            }
            return null;
        }
    }

    /// <summary>A captioned row of a form layout: the caption, then the controls written inside it.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class LayoutItem : Panel
    {
        public string Caption { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(Caption))
                writer.Write("<label class=\"dxflCaption\">" + HttpUtility.HtmlEncode(Caption) + "</label> ");
            base.RenderContents(writer);
        }

        public string Name { get; set; }

        /// <summary>False: the item is rendered hidden (display:none).</summary>
        public bool ClientVisible
        {
            get { object o = ViewState["ClientVisible"]; return o == null || (bool)o; }
            set { ViewState["ClientVisible"] = value; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (!ClientVisible) writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            base.AddAttributesToRender(writer);
        }
    }

    /// <summary>An editor whose list drops down from a text box (the region picks); the text box alone here.</summary>
    public class ASPxDropDownEdit : ASPxTextBox { }
    /// <summary>A number editor: a text input whose Value is the decimal typed (null when empty or not a number).</summary>
    public class ASPxSpinEdit : ASPxTextBox
    {
        public override object Value
        {
            get
            {
                decimal d;
                return decimal.TryParse(Text, NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? d : (object)null;
            }
            set { base.Value = value; }
        }
    }

    /// <summary>A time editor: a date editor whose text is the time of day (HH:mm); the date of a posted time is today.</summary>
    public class ASPxTimeEdit : ASPxDateEdit
    {
        public ASPxTimeEdit() { EditFormat = EditFormat.Time; EditFormatString = "HH:mm"; }
    }

    /// <summary>A link; ClientVisible false keeps it in the page, hidden (display:none).</summary>
    public class ASPxHyperLink : HyperLink
    {
        public bool ClientVisible
        {
            get { object o = ViewState["ClientVisible"]; return o == null || (bool)o; }
            set { ViewState["ClientVisible"] = value; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (!ClientVisible) writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            base.AddAttributesToRender(writer);
        }
    }
}
