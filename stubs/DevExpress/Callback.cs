// Stand-in for DevExpress's callback control (commercial, not served here).
namespace DevExpress.Web
{
    /// <summary>A control without content whose callbacks are those of the callback panel (PerformCallback(p) =
    /// __doPostBack(UniqueID, p), Callback, JSProperties rendered in its place).</summary>
    public class ASPxCallback : ASPxCallbackPanel { }
}
