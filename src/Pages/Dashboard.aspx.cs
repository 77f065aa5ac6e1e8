/*
 * Fills the filter page's default values on first load and rebinds the city and employee combo
 * boxes on callbacks and the leader data source on init. Each handler sets the select parameters
 * before binding so the data source reads the new values.
 */
using DevExpress.Web;
using DevExpress.Web.Data;
using System;
using System.Web;

namespace WebApplication.Pages
{
    public partial class Dashboard : Code.Permission
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                DateTime d = DateTime.Now;
                // Adding one month and then subtracting a day gives the month's last day whatever
                // its length: a 30-day month yields day 1 to day 30.
                DateTime firstDate = new DateTime(d.Year, d.Month, 1);
                fFromDate.Text = firstDate.ToString(m_Dateformat);
                fToDate.Text = firstDate.AddMonths(1).AddDays(-1).ToString(m_Dateformat);

                ddlWeek.Value = "1";
                ddlMonth.Value = d.Month.ToString();
                ddlYear.Value = d.Year.ToString();
            }
        }

        protected void cbCity_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox cb = sender as ASPxComboBox;
            odsCity.SelectParameters["fieldName"].DefaultValue = "Region";
            // Cities are filtered where the Region field equals the callback parameter and are
            // shown by the City field.
            odsCity.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            odsCity.SelectParameters["fieldDisplay"].DefaultValue = "City";
            cb.DataBind();
        }

        protected void cbLearder_Init(object sender, EventArgs e)
        {
            odsLeader.SelectParameters["pos"].DefaultValue = "Sup";
            odsLeader.SelectParameters["userName"].DefaultValue = userInfo.UserName;
            odsLeader.DataBind();
        }

        protected void cbEmployee_Callback(object sender, CallbackEventArgsBase e)
        {
            if (e.Parameter != null)
            {
                string id = null;
                // The literal text "null" sent by the client means no parent, so the parent
                // parameter is set to null.
                if (e.Parameter.ToString() != "null")
                {
                    id = e.Parameter.ToString();
                }
                odsEmployee.SelectParameters["userName"].DefaultValue = userInfo.UserName;
                odsEmployee.SelectParameters["pos"].DefaultValue = "PC";
                odsEmployee.SelectParameters["parentId"].DefaultValue = id;
                odsEmployee.DataBind();
                cbEmployee.DataBind();
            }
        }
    }
}
