// Stand-in for DevExpress's callback control and tab page content (commercial, not served here): only what the pages use.
using System.Web.UI;

namespace DevExpress.Web
{
    /// <summary>A control without content whose callbacks are those of the callback panel (PerformCallback(p) =
    /// __doPostBack(UniqueID, p), Callback, JSProperties rendered in its place).</summary>
    public class ASPxCallback : ASPxCallbackPanel { }

    /// <summary>The content of a tab page. A naming container, as the page control is in DevExpress: the IDs of the controls
    /// in it are its own, and their NamingContainer.NamingContainer is the page control's (a grid's detail row, ...).</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class ContentControl : System.Web.UI.WebControls.PlaceHolder, INamingContainer { }
}
