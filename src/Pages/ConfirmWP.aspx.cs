/*
 * Handles a link that approves or rejects a shift-change request. The Key query value loads the
 * request. Status "0" rejects it by deleting the request for that employee and date, and any other
 * Status writes the requested shift into the working plan. Both paths render an HTML summary of
 * the request with the outcome into ltrhtml, and a key that loads nothing shows an error text
 * instead.
 */
using LogicTier.Controllers;
using LogicTier.Models;
using System;

namespace WebApplication.Pages
{
    /// <summary>
    /// Confirm Working Plan
    /// </summary>
    public partial class ConfirmWP : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // A null result or an EmployeeId of zero or less counts as a request that is missing
            // or already handled.
            EditWorkPlan editWP = new EditWorkPlanBL().getKey(Request.QueryString["Key"]);
            string mess = "";
            string result = "";
            if (editWP != null && editWP.EmployeeId > 0)
            {
                if (Request.QueryString["Status"] == "0")
                {
                    result = "KHÔNG DUYỆT";
                    // The date is passed as yyyy-MM-dd text. A false return swaps the result for
                    // an error text, but the summary table is still rendered.
                    if (!new EditWorkPlanBL().Delete(editWP.EmployeeId, Convert.ToDateTime(editWP.WorkingDate).ToString("yyyy-MM-dd")))
                    {
                        result = "LỖI. VUI LÒNG ĐĂNG NHẬP HỆ THỐNG ĐỂ DUYỆT";
                    }
                }
                else
                {
                    result = "DUYỆT";
                    // The plan entry takes the requested new shift and shift id for the same
                    // employee and working date.
                    WorkingPlan model = new WorkingPlan()
                    {
                        EmployeeId = editWP.EmployeeId,
                        WorkingDate = editWP.WorkingDate,
                        ShiftType = editWP.NewShift,
                        ShiftId = editWP.NewShiftId
                    };
                    if (model != null)
                    {
                        new WorkingPlanBL().EditTimeSheet(model);
                    }
                    else
                    {
                        result = "LỖI. VUI LÒNG ĐĂNG NHẬP HỆ THỐNG ĐỂ DUYỆT";
                    }
                }
                mess += "<table cellpadding='5' cellspacing='5' border='1' style='border-collapse: collapse; border-spacing: 0; margin: 0 auto; max-width: 90%; min-width: 90%; width: 90%; border-color: #d7d7d7'>\r\n                <tbody>\r\n                <tr>\r\n                <td colspan='2' style='background-color: rgba(253,217,19,0.3); text-transform: uppercase; color: #222; text-align: center'>Thông tin chuyển ca</td>\r\n                </tr>";
                mess = mess + "<tr>";
                mess = mess + "<td style='width: 30%'>Mã nhân viên: </td>";
                // Request values are HTML-encoded before going into the markup; the formatted date
                // and the result text are inserted as built here.
                mess = mess + "<td style='width: 70%'>" + Server.HtmlEncode(editWP.EmployeeCode) + "</td>";
                mess = mess + "</tr>";
                mess = mess + "<tr>";
                mess = mess + "<td style='width: 30%'>Tên nhân viên: </td>";
                mess = mess + "<td style='width: 70%'>" + Server.HtmlEncode(editWP.EmployeeName) + "</td>";
                mess = mess + "</tr>";
                mess = mess + "<tr>";
                mess = mess + "<td style='width: 30%'>Cửa hàng: </td>";
                mess = mess + "<td style='width: 70%'>" + Server.HtmlEncode(editWP.ShopCode + " / " + editWP.ShopName) + "</td>";
                mess = mess + "</tr>";
                mess = mess + "<tr>";
                mess = mess + "<td style='width: 30%'>Ngày: </td>";
                mess = mess + "<td style='width: 70%'>" + Convert.ToDateTime(editWP.WorkingDate).ToString("dd/MM/yyyy") + "</td>";
                mess = mess + "</tr>";
                mess = mess + "<tr>";
                mess = mess + "<td style='width: 30%'>Ca theo lịch: </td>";
                mess = mess + "<td style='width: 70%'>" + Server.HtmlEncode(editWP.ShiftType + "(" + editWP.FromTime + "-" + editWP.ToTime + ")") + "</td>";
                mess = mess + "</tr>";
                mess = mess + "<tr>";
                mess = mess + "<td style='width: 30%'>Ca muốn đổi: </td>";
                mess = mess + "<td style='width: 70%'>" + Server.HtmlEncode(editWP.NewShift + "(" + editWP.NewFromTime + "-" + editWP.NewToTime + ")") + "</td>";
                mess = mess + "</tr>";
                mess = mess + "<tr>";
                mess = mess + "<td style='width: 30%'>Lý do: </td>";
                mess = mess + "<td style='width: 70%'>" + Server.HtmlEncode(editWP.Comment) + "</td>";
                mess = mess + "</tr>";
                mess = mess + "<tr>";
                // The last row shows the outcome text chosen above, whether approval, rejection or
                // the error.
                mess = mess + "<td colspan='2' style='background-color: #FF5722; color: #fff; text-align: center'>Trạng thái duyệt: " + result + "</td>";
                mess = mess + "</tr>";
                mess += "</tbody>\r\n                </table>";
            }
            else
            {
                mess = "LỖI. YÊU CẦU ĐÃ ĐƯỢC DUYỆT HOẶC LIÊN KẾT KHÔNG TỒN TẠI";
            }
            ltrhtml.Text = mess;
        }
    }
}
