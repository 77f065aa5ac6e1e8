/*
 * Shows price activity rows for a chosen month in three grids: brand rows, dealer rows, and rows
 * for the signed-in user. The first load presets the term and month combo boxes and then binds.
 * Later callbacks only rebind using the month combo's current index.
 */
using DevExpress.Utils;
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Linq;
using System.Web.UI.WebControls;
using WebApplication.Code;

namespace WebApplication.Pages
{
    public partial class CustomerPriceActivity : Permission
    {
        public static string userName;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                hdfKey.Set("userName", userInfo.UserName);
                // Only one hard-coded account gets the link to the ATL page; everyone else gets an
                // empty literal.
                if (userInfo.UserName != "Draviria")
                {
                    ltratl.Text = "";
                }
                else {
                    ltratl.Text = "<a href=\"/market-information-atl.html\" class=\"btn\">Market information ATL</a>";
                }
                    odsTerm.DataBind();
                    cbTerm.DataBind();
                    var lstTerm = odsTerm.Select().Cast<TermInfo>().ToList();
                    if (lstTerm != null && lstTerm.Count > 0)
                    {
                        cbTerm.Value = lstTerm[0].IdSelected;
                    }

                    var lstMonth = odsMonth.Select().Cast<TermInfo>().ToList();
                    if (lstMonth != null && lstMonth.Count > 0)
                    {
                        for (int i = 0; i < lstMonth.Count; i++)
                        {
                            // Picks the first entry whose month number matches the current month.
                            // From day 16 on, that entry is selected; before day 16, the entry
                            // just above it is selected. Example: a match at index 4 on day 10
                            // selects index 3. A match at index 0 on day 10 gives -1, which bind
                            // treats as no selection.
                            if (lstMonth[i].Month == DateTime.Now.Month)
                            {
                                //current term
                                if(DateTime.Now.Day>=16)
                                    cbMonth.SelectedIndex = i;
                                else
                                    cbMonth.SelectedIndex = i - 1;
                                break;
                            }
                        }
                    }
                bind();
            }
        }

        protected void aspCallbackPanel_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            // Clear the previous alert
            aspCallbackPanel.JSProperties["cpAlert"] = "";
            // Split the incoming string to catch the Param(1) and the Param(2) 
            string[] param = e.Parameter.Split('|');
            // The alert is cleared before this call, so any alert set by bind is the one returned.
            bind();
        }

        private void bind()
        {
            // -1 means nothing is chosen; bind then sets only the alert and leaves the grids as
            // they were.
            if (cbMonth.SelectedIndex <= -1)
            {
                aspCallbackPanel.JSProperties["cpAlert"] = "Please select Month!.";
                return;
            }
            int month = 0;
            int year = 0;
            int indexmonth = cbMonth.SelectedIndex;
            var lstMonth = odsMonth.Select().Cast<TermInfo>().ToList();
            if (lstMonth != null && lstMonth.Count > 0)
            {
                // The combo box and the odsMonth list share order, so the selected index maps
                // directly to a month and year. An empty list leaves both values at 0.
                month = lstMonth[indexmonth].Month.Value;
                year = lstMonth[indexmonth].Year.Value;
            }
            var lstData = new PriceActivityBL().getDynamic(null, year, month, null, null, null);
            // A row with both a BrandId and a DealerId appears in both grids; a row with neither
            // appears in none.
            grDataBrand.DataSource = lstData.Where(r => r.BrandId != null).ToList();
            grDataBrand.DataBind();
            grData.DataSource = lstData.Where(r => r.DealerId != null).ToList();
            grData.DataBind();
            grALT.DataSource = new PriceActivityBL().getDynamic(null, year, month, userInfo.UserName, null, null);
            grALT.DataBind();
        }
    }
}
