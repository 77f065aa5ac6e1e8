// Stand-in for the DevExpress upload control (commercial, not served here): a plain file input posted with the form.
using System;
using System.ComponentModel;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    /// <summary>A file that came with the form.</summary>
    public class UploadedFile
    {
        readonly HttpPostedFile file;

        internal UploadedFile(HttpPostedFile file) { this.file = file; IsValid = true; }

        /// <summary>The file's name without the client's folder.</summary>
        public string FileName { get { return Path.GetFileName((file.FileName ?? "").Replace('\\', '/')); } }
        public Stream FileContent { get { return file.InputStream; } }
        public long ContentLength { get { return file.ContentLength; } }
        public bool IsValid { get; internal set; }

        public byte[] FileBytes
        {
            get
            {
                Stream s = file.InputStream;
                s.Position = 0;
                using (MemoryStream ms = new MemoryStream()) { s.CopyTo(ms); s.Position = 0; return ms.ToArray(); }
            }
        }

        public void SaveAs(string fileName) { SaveAs(fileName, true); }

        public void SaveAs(string fileName, bool allowOverwrite)
        {
            if (!allowOverwrite && File.Exists(fileName)) throw new IOException("The file '" + fileName + "' already exists.");
            File.WriteAllBytes(fileName, FileBytes);
        }
    }

    public class FileUploadCompleteEventArgs : EventArgs
    {
        public FileUploadCompleteEventArgs(UploadedFile uploadedFile)
        {
            UploadedFile = uploadedFile;
            IsValid = uploadedFile != null && uploadedFile.IsValid;
        }

        public UploadedFile UploadedFile { get; private set; }
        public bool IsValid { get; set; }
        public string CallbackData { get; set; }
        public string ErrorText { get; set; }
    }

    public delegate void FileUploadCompleteEventHandler(object sender, FileUploadCompleteEventArgs e);

    public class UploadControlValidationSettings
    {
        /// <summary>Allowed extensions, e.g. ".xls, .xlsx" (empty: any).</summary>
        [TypeConverter(typeof(StringArrayConverter))]
        public string[] AllowedFileExtensions { get; set; }
        /// <summary>Largest accepted size in bytes (0: any).</summary>
        public long MaxFileSize { get; set; }
    }

    /// <summary>An &lt;input type="file" name="UniqueID"&gt;. When a postback brings a file under that name, FileUploadComplete
    /// is raised (in the control's Load, after the page's; once per file when it brings several); the CallbackData the handler sets is rendered after it as
    /// &lt;span class="dxjs" data-key="CallbackData"&gt;text&lt;/span&gt; (ErrorText likewise). Makes the form multipart.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxUploadControl : FileUpload
    {
        readonly UploadControlValidationSettings validationSettings = new UploadControlValidationSettings();
        string callbackData, errorText;

        public event FileUploadCompleteEventHandler FileUploadComplete;

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UploadControlValidationSettings ValidationSettings { get { return validationSettings; } }

        public string ClientInstanceName { get; set; }
        /// <summary>Renders a submit button next to the file input.</summary>
        public bool ShowUploadButton { get; set; }
        public string UploadButtonText { get; set; }

        public UploadedFile UploadedFile { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Page == null || !Page.IsPostBack) return;
            HttpFileCollection posts = Page.Request.Files;
            System.Collections.Generic.List<UploadedFile> files = new System.Collections.Generic.List<UploadedFile>();
            for (int i = 0; i < posts.Count; i++)
            {
                HttpPostedFile posted = posts[i];
                if (posts.AllKeys[i] != UniqueID || posted == null || (posted.ContentLength == 0 && string.IsNullOrEmpty(posted.FileName))) continue;
                files.Add(new UploadedFile(posted));
            }
            UploadedFiles = files.ToArray();
            foreach (UploadedFile file in UploadedFiles)
            {
                file.IsValid = IsAllowed(file);
                UploadedFile = file;
                FileUploadCompleteEventArgs args = new FileUploadCompleteEventArgs(file);
                // This stub uses one fixed message for both a file that is too large and a banned
                // extension, while DevExpress's validation settings give each of these cases its
                // own error text.
                if (!file.IsValid) args.ErrorText = "The file is not allowed.";
                if (FileUploadComplete != null) FileUploadComplete(this, args);
                callbackData = args.CallbackData ?? callbackData;
                errorText = args.ErrorText ?? errorText;
            }
        }

        bool IsAllowed(UploadedFile file)
        {
            if (validationSettings.MaxFileSize > 0 && file.ContentLength > validationSettings.MaxFileSize) return false;
            string[] allowed = validationSettings.AllowedFileExtensions;
            if (allowed == null || allowed.Length == 0) return true;
            string ext = Path.GetExtension(file.FileName);
            foreach (string a in allowed)
                if (string.Equals(a.Trim(), ext, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null && Page.Form != null) Page.Form.Enctype = "multipart/form-data";
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (advancedModeSettings.EnableMultiSelect) Attributes["multiple"] = "multiple";
            base.Render(writer);
            if (ShowUploadButton)
                writer.Write("<input type=\"submit\" value=\"" + HttpUtility.HtmlAttributeEncode(UploadButtonText ?? "Upload") + "\" />");
            Dx.RenderValue(writer, "CallbackData", callbackData);
            Dx.RenderValue(writer, "ErrorText", errorText);
            // This client Upload method submits the page's first form as a full postback, while
            // DevExpress's control sends the file without reloading the page.
            Dx.RenderClientObject(writer, this, ClientInstanceName, "Upload:function(){var f=document.forms[0];if(f)f.submit();}");
        }

        /// <summary>The files of the current post (several when AdvancedModeSettings.EnableMultiSelect lets the user pick several).</summary>
        public UploadedFile[] UploadedFiles { get; private set; } = new UploadedFile[0];

        readonly UploadAdvancedModeSettings advancedModeSettings = new UploadAdvancedModeSettings();

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UploadAdvancedModeSettings AdvancedModeSettings { get { return advancedModeSettings; } }
    }

    public class UploadAdvancedModeSettings
    {
        /// <summary>Lets the file input take several files at once.</summary>
        public bool EnableMultiSelect { get; set; }
    }
}
