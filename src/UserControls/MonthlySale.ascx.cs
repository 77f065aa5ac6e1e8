/*
 * Builds the year and month choices only on first load, with today's year and month preselected,
 * and leaves them unrebuilt on postback.
 */
using System;
using System.Web.UI;
using DevExpress.Web;

namespace WebApplication.UserControls
{
    public class MonthlySale : System.Web.UI.UserControl
    {
        protected ASPxComboBox cbYear;
        protected ASPxComboBox cbMonth;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack) return;
            cbYear.Items.Clear();
            // Clearing first drops any items already in the boxes, so the added years and months
            // are not doubled.
            cbMonth.Items.Clear();
            for (int year = 2017; year <= DateTime.Now.Year + 1; year++)
            {
                cbYear.Items.Add(new ListEditItem() { Text = year.ToString(), Value = year.ToString(), Selected = DateTime.Now.Year == year });
            }
            for (int month = 1; month <= 12; month++)
            {
                // Months are plain unpadded numbers 1 to 12, so March gets text and value 3.
                cbMonth.Items.Add(new ListEditItem() { Text = month.ToString(), Value = month.ToString(), Selected = DateTime.Now.Month == month });
            }
        }
    }
}
