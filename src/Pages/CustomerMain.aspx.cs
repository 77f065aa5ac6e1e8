/*
 * Renders the customer dashboard. On the first load of the page it stores the signed-in user name
 * and a formatted date in a hidden field for client script. It also fills a literal control with a
 * dashboard menu built as an HTML string. The menu is chosen by the user name alone: one
 * hard-coded account gets a reduced set of cards, and every other user gets the full set.
 * Postbacks skip all of this work, so nothing is recomputed after the first request.
 */
using DevExpress.Web;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LogicTier.Controllers;
using LogicTier.Models;
using WebApplication.Code;

namespace WebApplication.Pages
{
    public partial class CustomerMain : Permission
    {
        /// <summary>
        /// userInfo is not declared here, so it comes from the Permission base class. It is read
        /// without a null check, so the base class must have filled it before this handler runs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // IsPostBack is false only on the initial request for the page, so the hidden field
            // and menu are computed once per visit rather than on every postback or callback.
            if (!IsPostBack)
            {
                // Stores the user name under the key userName so client-side script can read it
                // through the ASPxHiddenField without another round trip to the server.
                hdfKey.Set("userName", userInfo.UserName);
                // Builds the day, a suffix, the month name and the year. dateArray is indexed by
                // the day of the month (1 to 31) and monthArray by the month number (1 to 12), so
                // both arrays need entries at those indexes or this throws
                // IndexOutOfRangeException. On day 21, for example, the text starts with 21
                // immediately followed by dateArray[21] with no space, then a space, monthArray
                // for the current month, a space and the year.
                string sDate = string.Format("{0}{1} {2} {3}", DateTime.Now.Day, dateArray[DateTime.Now.Day], monthArray[DateTime.Now.Month], DateTime.Now.Year);
                // The finished date text is handed to client script under the key dateFormat; the
                // server does no further formatting of it.
                hdfKey.Set("dateFormat", sDate);
                // The menu is written into the Literal as raw HTML. It contains only fixed
                // strings: the user name is used only to choose between them and is never inserted
                // into the markup.
                ltrmenu.Text = menu(userInfo.UserName);
            }
        }

        /// <summary>
        /// Returns the dashboard as one HTML string: an opening ul, one li card per section, and a
        /// closing ul. Each card is a gray modal-content box holding a table. The table's first row
        /// is an icon image with a title, followed by one row per link, each prefixed by an
        /// angle-right icon.
        /// </summary>
        private string menu(string username)
        {
            // The opening tag and its u-dashboard class are shared by both branches, so styles
            // keyed on u-dashboard apply whichever menu is chosen.
            string result = "<ul class='u-dashboard'>";
            // This is an exact, case-sensitive comparison with one hard-coded account name. Any
            // other value, including a differently cased name or null, falls to the full menu in
            // the else branch.
            if (username == "QUARIZA")
            {
                // This account gets three cards: Display (reports, realtime, shop photos), Sell
                // out (reports, realtime) and Market. Its Market card links Price Report By
                // Brands, Dealer Information and Market Information. It also carries three rows
                // hidden with display: none and no href (Price Report By Dealers, Outlet Stock,
                // Market Activities); hidden rows are still sent to the browser but not shown. The
                // Price Control link and the PC management, Local Sales and Community cards from
                // the other branch are absent here.
                result += @"<li>
            <div class='modal-content modal-gray'>
                <div class='modal-body'>
                    <table style='width: 100%;'>
                        <tr>
                            <td class='td-letter' style='text-align: center; vertical-align: middle'>
                                <img src='../Content/Images/ic-1.jpg' />
                                <p class='b-title'>Display</p>
                            </td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a href='CustomerDisplay.aspx' title=''><i class='fa fa-angle-right'></i>Reports </a></td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a href='CustomerDisplayRealtime.aspx' title=''><i class='fa fa-angle-right'></i>Realtime </a></td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a href='/Pages/DisplayImageControlNew.aspx' title=''><i class='fa fa-angle-right'></i>Shop photos </a></td>
                        </tr>
                    </table>
                </div>
            </div>
        </li>
        <li>
            <div class='modal-content modal-gray'>
                <div class='modal-body'>
                    <table style='width: 100%;'>
                        <tr>
                            <td class='td-letter' style='text-align: center; vertical-align: middle'>
                                <img src='../Content/Images/ic-2.jpg' />
                                <p class='b-title'>Sell out</p>
                            </td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a href='CustomerSellout.aspx' title=''><i class='fa fa-angle-right'></i>Reports </a></td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a href='CustomerSelloutRealtime.aspx' title=''><i class='fa fa-angle-right'></i>Realtime </a></td>
                        </tr>
                    </table>
                </div>
            </div>
        </li>
        <li>
            <div class='modal-content modal-gray'>
                <div class='modal-body'>
                    <table style='width: 100%;'>
                        <tr>
                            <td class='td-letter' style='text-align: center; vertical-align: middle'>
                                <img src='../Content/Images/ic-3.jpg' />
                                <p class='b-title'>Market</p>
                            </td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a href='PriceByBrand.aspx' title='Price Report By Brands'><i class='fa fa-angle-right'></i>Price Report By Brands </a></td>
                        </tr>
                        <tr style='display: none'>
                            <td style='text-align: left; vertical-align: middle'><a title=''><i class='fa fa-angle-right'></i>Price Report By Dealers </a></td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a title='' href='CustomerDealerInfo.aspx'><i class='fa fa-angle-right'></i>Dealer Information </a></td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a title='' href='/market-information.html'><i class='fa fa-angle-right'></i>Market Information </a></td>
                        </tr>
                        <tr style='display: none'>
                            <td style='text-align: left; vertical-align: middle'><a title=''><i class='fa fa-angle-right'></i>Outlet Stock </a></td>
                        </tr>
                        <tr style='display: none'>
                            <td style='text-align: left; vertical-align: middle'><a title=''><i class='fa fa-angle-right'></i>Market Activities </a></td>
                        </tr>
                    </table>
                </div>
            </div>
        </li>";
            }
            else
            {
                // Every other user gets six cards. Display and Sell out match the other branch
                // link for link. Market swaps the hidden dealer-price row for a visible Price
                // Control link. PC management links the PC list, attendance, evaluation, online
                // testing and online training pages, with a hidden E-Learning row. Local Sales
                // shows only an under-construction note with no links. Community links News, Tasks
                // and Events, with a hidden Survey row. Page-relative targets such as
                // CustomerDisplay.aspx resolve against the Pages folder, while targets beginning
                // with a slash resolve from the site root.
                result += @"<li>
            <div class='modal-content modal-gray'>
                <div class='modal-body'>
                    <table style='width: 100%;'>
                        <tr>
                            <td class='td-letter' style='text-align: center; vertical-align: middle'>
                                <img src='../Content/Images/ic-1.jpg' />
                                <p class='b-title'>Display</p>
                            </td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a href='CustomerDisplay.aspx' title=''><i class='fa fa-angle-right'></i>Reports </a></td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a href='CustomerDisplayRealtime.aspx' title=''><i class='fa fa-angle-right'></i>Realtime </a></td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a href='/Pages/DisplayImageControlNew.aspx' title=''><i class='fa fa-angle-right'></i>Shop photos </a></td>
                        </tr>
                    </table>
                </div>
            </div>
        </li>
        <li>
            <div class='modal-content modal-gray'>
                <div class='modal-body'>
                    <table style='width: 100%;'>
                        <tr>
                            <td class='td-letter' style='text-align: center; vertical-align: middle'>
                                <img src='../Content/Images/ic-2.jpg' />
                                <p class='b-title'>Sell out</p>
                            </td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a href='CustomerSellout.aspx' title=''><i class='fa fa-angle-right'></i>Reports </a></td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a href='CustomerSelloutRealtime.aspx' title=''><i class='fa fa-angle-right'></i>Realtime </a></td>
                        </tr>
                    </table>
                </div>
            </div>
        </li>
        <li>
            <div class='modal-content modal-gray'>
                <div class='modal-body'>
                    <table style='width: 100%;'>
                        <tr>
                            <td class='td-letter' style='text-align: center; vertical-align: middle'>
                                <img src='../Content/Images/ic-3.jpg' />
                                <p class='b-title'>Market</p>
                            </td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a href='PriceByBrand.aspx' title='Price Report By Brands'><i class='fa fa-angle-right'></i>Price Report By Brands </a></td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a href='/cus/price-control.html' title=''><i class='fa fa-angle-right'></i>Price Control </a></td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a title='' href='CustomerDealerInfo.aspx'><i class='fa fa-angle-right'></i>Dealer Information </a></td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a title='' href='/market-information.html'><i class='fa fa-angle-right'></i>Market Information </a></td>
                        </tr>
                        <tr style='display: none'>
                            <td style='text-align: left; vertical-align: middle'><a title=''><i class='fa fa-angle-right'></i>Outlet Stock </a></td>
                        </tr>
                        <tr style='display: none'>
                            <td style='text-align: left; vertical-align: middle'><a title=''><i class='fa fa-angle-right'></i>Market Activities </a></td>
                        </tr>
                    </table>
                </div>
            </div>
        </li>
        <li>
            <div class='modal-content modal-gray'>
                <div class='modal-body'>
                    <table style='width: 100%;'>
                        <tr>
                            <td class='td-letter' style='text-align: center; vertical-align: middle'>
                                <img src='../Content/Images/ic-4.jpg' />
                                <p class='b-title'>PC management</p>
                            </td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a title='PC List' href='PC_PCList.aspx'><i class='fa fa-angle-right'></i>PC List</a></td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a href='/cus/pc-attendance.html' title='attendance'><i class='fa fa-angle-right'></i>Attendance </a></td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a title='Evaluation' href='PC_Evaluation.aspx'><i class='fa fa-angle-right'></i>Evaluation </a></td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a title='Online Testing' href='PC_Onlinetest.aspx'><i class='fa fa-angle-right'></i>Online Testing </a></td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a title='Online Training' href='PC_OnlineTraining.aspx'><i class='fa fa-angle-right'></i>Online Training </a></td>
                        </tr>
                        <tr style='display: none'>
                            <td style='text-align: left; vertical-align: middle'><a title='E-Learning'><i class='fa fa-angle-right'></i>E-Learning</a></td>
                        </tr>
                    </table>
                </div>
            </div>
        </li>
        <li>
            <div class='modal-content modal-gray'>
                <div class='modal-body'>
                    <table style='width: 100%;'>
                        <tr>
                            <td class='td-letter' style='text-align: center; vertical-align: middle'>
                                <img src='../Content/Images/ic-5.jpg' />
                                <p class='b-title'>Local Sales</p>
                            </td>
                        </tr>
                        <tr>
                            <td style='text-align: center; vertical-align: middle'>(Under construction) </td>
                        </tr>
                    </table>
                </div>
            </div>
        </li>
        <li>
            <div class='modal-content modal-gray'>
                <div class='modal-body'>
                    <table style='width: 100%;'>
                        <tr>
                            <td class='td-letter' style='text-align: center; vertical-align: middle'>
                                <img src='/Content/Images/ic-6.jpg' />
                                <p class='b-title'>Community</p>
                            </td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a href='/news.html' title='News'><i class='fa fa-angle-right'></i>News </a></td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a href='/tasks.html' title='Tasks'><i class='fa fa-angle-right'></i>Tasks</a></td>
                        </tr>
                        <tr>
                            <td style='text-align: left; vertical-align: middle'><a href='/Community_Events.aspx' title=''><i class='fa fa-angle-right'></i>Events</a></td>
                        </tr>
                        <tr style='display: none'>
                            <td style='text-align: left; vertical-align: middle'><a title=''><i class='fa fa-angle-right'></i>Survey </a></td>
                        </tr>
                    </table>
                </div>
            </div>
        </li>";
            }
            // Closes the list opened at the start. Both branches append only complete li elements,
            // so this single closing tag balances either menu.
            result += @"</ul>";
            // The result is never empty: even with no cards appended, the caller would still
            // receive an empty ul element.
            return result;
        }
    }
}    
