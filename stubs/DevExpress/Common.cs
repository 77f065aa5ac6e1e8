// Stand-in for DevExpress (commercial, not served here): shared callback types and the plain helpers the controls use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;

namespace DevExpress.Web
{
    /// <summary>Arguments of a callback: the parameter the client passed to PerformCallback (the __EVENTARGUMENT).</summary>
    public class CallbackEventArgsBase : EventArgs
    {
        public CallbackEventArgsBase(string parameter) { Parameter = parameter; }
        public string Parameter { get; private set; }
    }

    public delegate void CallbackEventHandlerBase(object sender, CallbackEventArgsBase e);

    /// <summary>An editor whose value and read-only state the code can set (the editor of a grid cell, ...).</summary>
    public interface IDxEditor
    {
        bool ReadOnly { get; set; }
        object Value { get; set; }
    }

    /// <summary>Plain rendering and data helpers shared by the stand-in controls.</summary>
    internal static class Dx
    {
        /// <summary>Renders the values the code put in JSProperties as readable spans (only the non-empty ones).</summary>
        public static void RenderJSProperties(HtmlTextWriter writer, IDictionary<string, object> properties)
        {
            if (properties == null) return;
            foreach (KeyValuePair<string, object> pair in properties)
                RenderValue(writer, pair.Key, pair.Value);
        }

        public static void RenderValue(HtmlTextWriter writer, string key, object value)
        {
            string text = value == null ? null : Convert.ToString(value, CultureInfo.CurrentCulture);
            if (string.IsNullOrEmpty(text)) return;
            writer.Write("<span class=\"dxjs\" data-key=\"" + HttpUtility.HtmlAttributeEncode(key) + "\">"
                + HttpUtility.HtmlEncode(text) + "</span>");
        }

        /// <summary>Makes sure the page renders __doPostBack, and gives the script of a postback to the control.</summary>
        public static string PostBack(Control control, string argument)
        {
            return control.Page.ClientScript.GetPostBackEventReference(control, argument);
        }

        public static string JsString(string s)
        {
            return HttpUtility.JavaScriptStringEncode(s ?? "", true);
        }

        /// <summary>A tiny client object named ClientInstanceName whose methods post back (PerformCallback(p) = __doPostBack(uniqueId, p)).</summary>
        public static void RenderClientObject(HtmlTextWriter writer, Control control, string clientInstanceName, string extraMembers)
        {
            if (string.IsNullOrEmpty(clientInstanceName)) return;
            string uid = JsString(control.UniqueID);
            writer.Write("<script type=\"text/javascript\">window[" + JsString(clientInstanceName) + "]={"
                + "PerformCallback:function(p){__doPostBack(" + uid + ",p==null?'':String(p));}"
                + (string.IsNullOrEmpty(extraMembers) ? "" : "," + extraMembers)
                + "};</script>");
        }

        public static string UnwrapMessage(Exception ex)
        {
            while (ex.InnerException != null && (ex is System.Reflection.TargetInvocationException || ex is HttpUnhandledException))
                ex = ex.InnerException;
            return ex.Message;
        }

        /// <summary>The data source control named dataSourceId, looked up through the naming containers.</summary>
        public static IDataSource FindDataSource(Control owner, string dataSourceId)
        {
            for (Control naming = owner.NamingContainer; naming != null; naming = naming.NamingContainer)
            {
                Control found = naming.FindControl(dataSourceId);
                if (found == null) continue;
                IDataSource ds = found as IDataSource;
                if (ds == null) throw new HttpException("The control with ID '" + dataSourceId + "' is not a data source.");
                return ds;
            }
            throw new HttpException("A data source control with ID '" + dataSourceId + "' could not be found.");
        }

        /// <summary>Selects the rows of DataSourceID, or enumerates DataSource (list, DataTable, DataSet, data source control).</summary>
        public static IEnumerable Select(Control owner, string dataSourceId, object dataSource)
        {
            IDataSource ds = !string.IsNullOrEmpty(dataSourceId) ? FindDataSource(owner, dataSourceId) : dataSource as IDataSource;
            if (ds != null)
            {
                IEnumerable result = null;
                ds.GetView(string.Empty).Select(DataSourceSelectArguments.Empty, delegate(IEnumerable data) { result = data; });
                return Resolve(result);
            }
            return Resolve(dataSource);
        }

        static IEnumerable Resolve(object data)
        {
            if (data == null) return null;
            DataSet set = data as DataSet;
            if (set != null) return set.Tables.Count > 0 ? set.Tables[0].DefaultView : null;
            IListSource listSource = data as IListSource;
            if (listSource != null) return listSource.GetList();
            return data as IEnumerable;
        }

        public static List<object> ToList(IEnumerable data)
        {
            List<object> list = new List<object>();
            if (data != null) foreach (object o in data) if (o != null) list.Add(o);
            return list;
        }

        /// <summary>The value of a field of a data item (object property, DataRowView column, dictionary entry); DBNull gives null.</summary>
        public static object GetField(object item, string field)
        {
            if (item == null || string.IsNullOrEmpty(field)) return null;
            object value = null;
            DataRowView view = item as DataRowView;
            DataRow row = view != null ? view.Row : item as DataRow;
            if (row != null)
                value = row.Table.Columns.Contains(field) ? row[field] : null;
            else if (item is IDictionary)
                value = ((IDictionary)item)[field];
            else
            {
                PropertyDescriptor pd = TypeDescriptor.GetProperties(item).Find(field, true);
                if (pd != null) value = pd.GetValue(item);
            }
            return value is DBNull ? null : value;
        }

        public static bool HasField(object item, string field)
        {
            if (item == null || string.IsNullOrEmpty(field)) return false;
            DataRowView view = item as DataRowView;
            DataRow row = view != null ? view.Row : item as DataRow;
            if (row != null) return row.Table.Columns.Contains(field);
            if (item is IDictionary) return ((IDictionary)item).Contains(field);
            return TypeDescriptor.GetProperties(item).Find(field, true) != null;
        }

        /// <summary>Values compared the way a browser posts them back: as invariant strings.</summary>
        public static string Key(object value)
        {
            if (value == null || value is DBNull) return "";
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>The text a cell shows: the display format if any, dates as yyyy-MM-dd, binary data as nothing.</summary>
        public static string Format(object value, string format)
        {
            if (value == null || value is DBNull || value is byte[]) return "";
            if (!string.IsNullOrEmpty(format))
            {
                if (format.Contains("{0")) return string.Format(CultureInfo.CurrentCulture, format, value);
                IFormattable f = value as IFormattable;
                if (f != null) return f.ToString(format, CultureInfo.CurrentCulture);
            }
            if (value is DateTime)
            {
                DateTime d = (DateTime)value;
                return d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        public static object ConvertTo(object value, Type type)
        {
            if (value == null || value is DBNull) return null;
            if (type == null || type.IsInstanceOfType(value)) return value;
            string s = value as string;
            if (s != null && s.Length == 0) return null;
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (s != null) return TypeDescriptor.GetConverter(target).ConvertFromInvariantString(s);
                return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return value;
            }
        }
    }

    /// <summary>Turns "System.Int32" in markup into a Type (ValueType="System.Int32").</summary>
    public class DxTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string s = value as string;
            if (s == null) return base.ConvertFrom(context, culture, value);
            return string.IsNullOrEmpty(s) ? null : Type.GetType(s.Trim(), true);
        }
    }
}

namespace DevExpress.Utils
{
    /// <summary>True, False or the control's default (EditFormSettings.Visible, ...).</summary>
    public enum DefaultBoolean { True, False, Default }
}

// Namespaces the pages import without naming any of their types.
namespace DevExpress.Printing { internal static class NamespaceMarker { } }
namespace DevExpress.Web.Localization { internal static class NamespaceMarker { } }
namespace DevExpress.Web.Rendering { internal static class NamespaceMarker { } }
namespace DevExpress.Data.Filtering { internal static class NamespaceMarker { } }
namespace DevExpress.Spreadsheet { internal static class NamespaceMarker { } }
namespace DevExpress.Web.Utils { internal static class NamespaceMarker { } }
namespace DevExpress.Printing.Core { internal static class NamespaceMarker { } }
namespace DevExpress.Security { internal static class NamespaceMarker { } }
namespace DevExpress.Data.Linq { internal static class NamespaceMarker { } }
namespace DevExpress.Data.Linq.Helpers { internal static class NamespaceMarker { } }
namespace DevExpress.Web.Internal { internal static class NamespaceMarker { } }

namespace DevExpress.XtraGrid
{
    /// <summary>How a column sorts (by value or by display text).</summary>
    public enum ColumnSortMode { Default, Value }
}
