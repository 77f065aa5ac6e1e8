// Stand-in for the DevExpress ASP.NET editors (commercial, not served here): only the
// members this site uses, rendered as plain HTML controls.
using System;
using System.ComponentModel;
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
    public class ASPxTextBox : TextBox, IValidator
    {
        public event EventHandler<ValidationEventArgs> Validation;
        public string ErrorMessage { get; set; }
        public bool IsValid { get; set; } = true;
        public object Value
        {
            get { return string.IsNullOrEmpty(Text) ? null : Text; }
            set { Text = value == null ? "" : value.ToString(); }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Page.Validators.Add(this);
        }

        public void Validate()
        {
            var args = new ValidationEventArgs { IsValid = true, Value = Value };
            if (Validation != null) Validation(this, args);
            IsValid = args.IsValid;
            ErrorMessage = args.ErrorText;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            if (!IsValid)
                writer.Write("<span class=\"dxeError\">" + System.Web.HttpUtility.HtmlEncode(ErrorMessage) + "</span>");
        }
    }

    public class ASPxButtonEdit : ASPxTextBox { }

    /// <summary>A button; with CausesValidation it raises Click only when the page is valid.</summary>
    public class ASPxButton : Button
    {
        protected override void RaisePostBackEvent(string eventArgument)
        {
            if (CausesValidation)
            {
                Page.Validate(ValidationGroup);
                if (!Page.IsValid) return;
            }
            OnClick(EventArgs.Empty);
        }
    }

    [ParseChildren(false), PersistChildren(true)]
    public class ASPxPanel : Panel { }

    [ParseChildren(false), PersistChildren(true)]
    public class ASPxFormLayout : Panel { }
}
