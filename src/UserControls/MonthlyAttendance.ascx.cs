using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Web;

namespace WebApplication.UserControls
{
    public partial class MonthlyAttendance : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The lists are built only on first load, so a postback keeps the chosen values. Years
            // run from 2017 to next year, with the current year and month preselected.
            if (IsPostBack) return;
            cbYear.Items.Clear();
            cbMonth.Items.Clear();
            for (int i = 2017; i <= DateTime.Now.Year + 1; i++)
            {
                cbYear.Items.Add(new DevExpress.Web.ListEditItem() { Text = i.ToString(), Value = i.ToString(), Selected = ((DateTime.Now.Year) == i) });
            }
            for (int i = 1; i <= 12; i++)
            {
                cbMonth.Items.Add(new DevExpress.Web.ListEditItem() { Text = i.ToString(), Value = i.ToString(), Selected = ((DateTime.Now.Month) == i) });
            }
        }

    }
}
