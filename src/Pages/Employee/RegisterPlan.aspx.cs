/*
 * Shows the signed-in employee's work plan for a date range in a grid and lets them ask to change
 * the shift on one day. Page_Load sets a default date range on the first request. The filter
 * callback turns on a session flag and calls filtering, which checks the dates, passes the user
 * and the range into the data source and rebinds the grid. gvTimeSheet_Load repeats that binding
 * on later requests while the flag is set. A change request can go through the popup callback (an
 * edit step, then a save step, with an approval mail built by Email from the stored record) or
 * through the grid's inline edit (RowUpdating), and both store an EditWorkPlan record before
 * sending mail.
 */
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using LogicTier.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net.Mail;

namespace WebApplication.Pages.Employee
{
    public partial class RegisterPlan : Code.Permission
    {
        /// <summary>
        /// Builds the default range from yesterday to the last day of the current month. For 15
        /// March that is 14 March to 31 March: the first of the month, plus one month, minus one
        /// day. On the 1st, the "from" date falls in the previous month.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // This runs only on the first GET, so postbacks and callbacks keep whatever dates the
            // user typed. Each cpAlert property starts as an empty string so the client sees a
            // defined, empty alert.
            if (!IsPostBack)
            {
                gvTimeSheet.JSProperties["cpAlert"] = "";
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                ASPxCallbackPanel2.JSProperties["cpAlert"] = "";
                DateTime current = DateTime.Now;
                DateTime start = new DateTime(current.Year, current.Month, 1);
                // m_Dateformat comes from the Code.Permission base class, so the format shown in
                // the boxes depends on it.
                txFromDate.Text = current.AddDays(-1).ToString(m_Dateformat);
                txToDate.Text = start.AddMonths(1).AddDays(-1).ToString(m_Dateformat);
            }

        }

        /// <summary>
        /// Checks both date boxes and then rebinds the grid with the current user and range. An
        /// empty box leaves its bound null, and that null is passed to the data source. The parsed
        /// dates are used only to check the text: the raw text is what reaches the data source.
        /// </summary>
        private void filtering()
        {
            string from = null;
            string to = null;
            DateTime dtFrom = DateTime.MinValue;
            DateTime dtEnd = DateTime.MinValue;

            if (!string.IsNullOrEmpty(txFromDate.Text))
            {
                from = txFromDate.Text;
                // TryParse uses the server's current culture. If either box fails to parse, an
                // alert is set on ASPxCallbackPanel1 and the method returns before any parameter
                // is set, so the grid keeps its previous data.
                if (!DateTime.TryParse(from, out dtFrom))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
            }

            if (!string.IsNullOrEmpty(txToDate.Text))
            {
                to = txToDate.Text;
                if (!DateTime.TryParse(to, out dtEnd))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
            }

            // All four parameters are set again on every call, because this method also runs from
            // gvTimeSheet_Load on later requests. The data source is bound before the grid so the
            // grid reads the new parameters.
            odsWorkplan.SelectParameters["username"].DefaultValue = userInfo.UserName;
            odsWorkplan.SelectParameters["empId"].DefaultValue = userInfo.EmployeeId.ToString();
            odsWorkplan.SelectParameters["from"].DefaultValue = from;
            odsWorkplan.SelectParameters["to"].DefaultValue = to;
            odsWorkplan.DataBind();
            gvTimeSheet.DataBind();
        }

        /// <summary>
        /// Handles ASPxCallbackPanel1, and only the "filter" parameter does anything.
        /// </summary>
        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            if (e.Parameter == "filter")
            {
                // The session flag makes gvTimeSheet_Load rebind with the same filter on later
                // grid requests such as paging or sorting. It is a per-session value and is never
                // set back to false here.
                Session["needBind"] = true;
                filtering();
                // The page index is reset after binding so a new result always opens on its first
                // page.
                gvTimeSheet.PageIndex = 0;
            }
        }

        /// <summary>
        /// Two-step shift-change dialog driven by a semicolon-separated parameter. "edit;…"
        /// prepares the popup; anything else is treated as a save. Both steps read up to index 4,
        /// so the parameter needs at least five parts. In the save step, part 1 is the employee id,
        /// part 3 the working date and part 4 the current shift text.
        /// </summary>
        protected void cp2_Callback(object sender, CallbackEventArgsBase e)
        {
            // Clears the alert first so a message from an earlier callback is not shown again.
            ASPxCallbackPanel2.JSProperties["cpAlert"] = "";
            string[] value = e.Parameter.Split(';');
            if (value[0] == "edit")
            {
                // Reloads the shift list before the popup opens, so cbShift has items for the user
                // to choose from.
                timeshift();
                // Carries parts 1–4 of the edit parameter into the Save button. For
                // "edit;7;x;2018-05-02;Day", string.Join(";", value, 1, 4) gives
                // "7;x;2018-05-02;Day", and the click then calls back with
                // "save;7;x;2018-05-02;Day". The text is JavaScript-string-encoded and then
                // attribute-encoded so quotes in the values cannot break out of the onclick.
                // Clicking the button also hides pcImport.
                ltrbSave.Text = "<a onclick=\"javascript: cp2.PerformCallback('save;" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(string.Join(";", value, 1, 4))) + "');pcImport.Hide();\"  title='' class='btn btn-danger'>Save</a> ";
            }
            else
            {
                // value[4] is the shift the day already has. Message compares it with the chosen
                // shift's display text.
                string validate = Message(value[4]);
                if (validate == "")
                {
                    // This key is stored as BlockStatus. Email later reads the record back by it,
                    // and it is placed in the approve and reject links.
                    string key = Code.Permission.UniqueId(10);
                    // The new shift is taken from the combo's text, not its value, so the record
                    // stores the shift name. The reason comes from txreason.
                    EditWorkPlan obj = new EditWorkPlan
                    {
                        EmployeeId = Convert.ToInt32(value[1]),
                        WorkingDate = Convert.ToDateTime(value[3]),
                        ShiftType = cbShift.Text,
                        Comment = txreason.Text,
                        BlockStatus = key
                    };
                    // Insert is called only when the posted employee id matches the signed-in
                    // user, because && stops at the first false. If the ids differ or Insert
                    // returns false, nothing is saved or mailed and no alert is set, so the popup
                    // stays silent.
                    if (obj != null && obj.EmployeeId == userInfo.EmployeeId && new EditWorkPlanBL().Insert(obj))
                    {
                        bool enableSSL = true;

                        // Email must run after Insert because it reads the saved record back by
                        // key. If no record is found it returns an empty string, and the mail is
                        // still sent with that empty body.
                        string body = Email(key);
                        using (System.Net.Mail.MailMessage mail = new System.Net.Mail.MailMessage())
                        {
                            mail.From = new MailAddress("hps.support@company.example", "HPS - Working Plan");
                            // Recipients are the user's parent address when present, plus fixed
                            // lists for AccountId 1 or 2. For any other account with no parent
                            // address the message has no recipients, and SmtpClient.Send throws
                            // InvalidOperationException in that case.
                            if (!string.IsNullOrEmpty(userInfo.ParentEmail))
                            {
                                mail.To.Add(userInfo.ParentEmail);
                            }
                            if (userInfo.AccountId == 1)
                            {
                                mail.To.Add("approver.one@company.example");
                                mail.To.Add("approver.two@company.example");

                                mail.CC.Add("hr.one@company.example");
                                mail.CC.Add("hr.two@company.example");
                            }
                            else if (userInfo.AccountId == 2)
                            {
                                mail.CC.Add("cc.one@partner.example");
                                mail.To.Add("manager.one@partner.example");
                            }
                            mail.Subject = "[HPS - Working Plan] - Nhan vien đang ky chuyen ca";
                            mail.Body = body;
                            mail.IsBodyHtml = true;
                            // The SMTP password is read from appSettings on each send. If Send
                            // throws, the exception leaves the callback after the record has
                            // already been inserted, and the success alert below is not set.
                            using (SmtpClient smtp = new SmtpClient("mail.company.example", 587))
                            {
                                smtp.Credentials = new System.Net.NetworkCredential("hps.support@company.example", System.Configuration.ConfigurationManager.AppSettings["HpsSmtpPassword"]);
                                smtp.EnableSsl = enableSSL;
                                smtp.Send(mail);
                            }
                        }

                        // The success alert is set only once the mail has been sent without an
                        // exception.
                        ASPxCallbackPanel2.JSProperties["cpAlert"] = "Đổi ca thành công";
                    }
                }
                else
                {
                    // A validation message goes back to the client and nothing is stored.
                    ASPxCallbackPanel2.JSProperties["cpAlert"] = validate;
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the first rule the popup input breaks, or "" when all pass. The checks run in
        /// this order: no shift chosen, chosen shift text equal to the current one, empty reason.
        /// For example, if the current shift is "Off" and "Off" is picked, the second message is
        /// returned even when the reason is empty.
        /// </summary>
        private string Message(string OldShift)
        {
            if (cbShift.Value == null)
            {
                return "Bạn chưa chọn ca đổi!";
            }
            else if (OldShift == cbShift.Text)
            {
                return "Bạn phải chọn Ca đổi khác Ca làm việc!";
            }
            else if (string.IsNullOrEmpty(txreason.Text))
            {
                return "Bạn chưa nhập lý do!";
            }
            return "";
        }

        /// <summary>
        /// Rebinds cbShift with the shifts for the user's account plus one extra entry with Id 0
        /// named "Off". The extra entry is added after the fetched list, so it shows last.
        /// </summary>
        private void timeshift()
        {
            // Binding a null source first drops the items from the previous binding before the new
            // list is attached.
            cbShift.DataSource = null;
            cbShift.DataBind();
            // The returned list must not be null, because the next line adds to it.
            List<LogicTier.Models.TimeShiftInfo> objShift = new TimeShiftBL().getDynamic(null, userInfo.AccountId);
            objShift.Add(new TimeShiftInfo
            {
                Id = 0,
                ShiftName = "Off"
            });
            cbShift.DataSource = objShift;
            cbShift.DataBind();
        }

        /// <summary>
        /// Builds the HTML approval mail from the record saved under Key. Reading it back supplies
        /// fields the inserted object did not carry, such as employee code and name, shop, and the
        /// start and end times of both shifts. It returns "" when no record is found or its
        /// EmployeeId is not positive.
        /// </summary>
        private string Email(string Key)
        {
            EditWorkPlan obj = new EditWorkPlanBL().getKey(Key);
            string body = "";
            if (obj != null && obj.EmployeeId > 0)
            {
                // The fixed top of the mail: an outer grey frame, a 700-pixel column, a logo
                // header and a title. It ends just inside the details table, so the rows built
                // next must follow in this order for the markup to close correctly.
                body = $@"<table cellpadding='0' cellspacing='0' border='0' width='100%' style='border-collapse: collapse; border-spacing: 0; font-size: 1px; line-height: normal; min-height: 100%'>
            <tbody>
                <tr>
                    <td align='center' bgcolor='#f3f3f3' style='background-color: #f3f3f3'>
                        <table cellpadding='0' cellspacing='0' width='700' border='0' style='border-collapse: collapse; border-spacing: 0; max-width: 700px; min-width: 320px; width: 700px'>
                            <tbody>
                                <tr>
                                    <td align='center' valign='top'>
                                        <table cellpadding='0' cellspacing='0' border='0' width='100%' style='border-collapse: collapse; border-spacing: 0'>
                                            <tbody>
                                                <tr>
                                                    <td align='left' valign='top' bgcolor='#ffffff' style='background-color: #ffffff'>
                                                        <table cellpadding='0' cellspacing='0' border='0' align='center' style='border-collapse: collapse; border-spacing: 0; margin: 0 auto; min-width: 100%; width: 100%; background-color: #ec1c24'>
                                                            <tbody>
                                                                <tr>
                                                                    <td align='left' valign='top' style='line-height: 40px; background: url(http://company.example/front/asset/img/bg-logo.png) no-repeat top left;'><a style='color: #0a7060; display: inline-block; font-family: Arial,sans-serif; font-size: 13px; height: 26px; line-height: 13px; max-height: 26px; text-decoration: underline'>
                                                                        <img src='http://company.example/front/asset/img/fc958a0385eec9b669cca8573252ba5b.png' alt='company' width='147' border='0' style='display: inline-block; padding-left: 85px; padding-top: 15px' class='CToWUd'></a></td>
                                                                </tr>
                                                            </tbody>
                                                        </table>
                                                        <div style='height: 30px; line-height: 30px'>&nbsp;</div>
                                                        <table cellpadding='0' cellspacing='0' border='0' align='center' width='90%' style='border-collapse: collapse; border-spacing: 0; margin: 0 auto; max-width: 90%; min-width: 90%; width: 90%'>
                                                            <tbody>
                                                                <tr>
                                                                    <td align='center' valign='top'>
                                                                        <div style='line-height: 36px; height: 36px'><strong style='font-family: Arial,sans-serif; font-size: 22px; color: #333333; text-transform: uppercase; text-align: center'>THÔNG BÁO CHUYỂN CA LÀM VIỆC</strong></div>
                                                                    </td>
                                                                </tr>
                                                            </tbody>
                                                        </table>
                                                        <table cellpadding='0' cellspacing='0' border='0' align='center' width='90%' style='border-collapse: collapse; border-spacing: 0; color: #888888; font-family: Arial,sans-serif; font-size: 14px; line-height: 23px; margin: 0 auto; min-width: 90%; width: 90%'>
                                                            <tbody>
                                                                <tr>
                                                                    <td height='10'>&nbsp;</td>
                                                                </tr>
                                                                <tr>
                                                                    <td>Dear ALL,</td>
                                                                </tr>
                                                                <tr>
                                                                    <td height='10'></td>
                                                                </tr>
                                                                <tr>
                                                                    <td>Đây là mail thông báo nhân viên chuyển ca làm việc.</td>
                                                                </tr>
                                                                <tr>
                                                                    <td height='10'></td>
                                                                </tr>
                                                                <tr>
                                                                    <td>
                                                                        <table cellpadding='5' cellspacing='5' border='1' style='border-collapse: collapse; border-spacing: 0; margin: 0 auto; max-width: 90%; min-width: 90%; width: 90%; border-color: #d7d7d7'>
                                                                            <tbody>
                                                                                <tr>
                                                                                    <td colspan='2' style='background-color: rgba(253,217,19,0.3); text-transform: uppercase; color: #222; text-align: center'>Thông tin chuyển ca</td>
                                                                                </tr>";

                // Each detail row is a label cell at 30% and a value cell at 70%. Record values
                // are HTML-encoded so text such as a comment containing '<' cannot change the mail
                // layout.
                body = body + "<tr>";
                body = body + "<td style='width: 30%'>Mã nhân viên: </td>";
                body = body + "<td style='width: 70%'>" + HttpUtility.HtmlEncode(obj.EmployeeCode) + "</td>";
                body = body + "</tr>";

                body = body + "<tr>";
                body = body + "<td style='width: 30%'>Tên nhân viên: </td>";
                body = body + "<td style='width: 70%'>" + HttpUtility.HtmlEncode(obj.EmployeeName) + "</td>";
                body = body + "</tr>";

                body = body + "<tr>";
                body = body + "<td style='width: 30%'>Cửa hàng: </td>";
                body = body + "<td style='width: 70%'>" + HttpUtility.HtmlEncode(obj.ShopCode + " / " + obj.ShopName) + "</td>";
                body = body + "</tr>";

                body = body + "<tr>";
                body = body + "<td style='width: 30%'>Ngày: </td>";
                // The date is shown as day/month/year however the record stores it. For example, 2
                // May 2018 appears as 02/05/2018.
                body = body + "<td style='width: 70%'>" + Convert.ToDateTime(obj.WorkingDate).ToString("dd/MM/yyyy") + "</td>";
                body = body + "</tr>";

                body = body + "<tr>";
                body = body + "<td style='width: 30%'>Ca theo lịch: </td>";
                // The shift is written as name followed by its start and end times in parentheses.
                // The new shift on the next row uses the same pattern with the New* fields.
                body = body + "<td style='width: 70%'>" + HttpUtility.HtmlEncode(obj.ShiftType + "(" + obj.FromTime + "-" + obj.ToTime + ")") + "</td>";
                body = body + "</tr>";

                body = body + "<tr>";
                body = body + "<td style='width: 30%'>Ca muốn đổi: </td>";
                body = body + "<td style='width: 70%'>" + HttpUtility.HtmlEncode(obj.NewShift + "(" + obj.NewFromTime + "-" + obj.NewToTime + ")") + "</td>";
                body = body + "</tr>";

                body = body + "<tr>";
                body = body + "<td style='width: 30%'>Lý do: </td>";
                body = body + "<td style='width: 70%'>" + HttpUtility.HtmlEncode(obj.Comment) + "</td>";
                body = body + "</tr>";

                // Closes the details table body. The verbatim block that follows closes the table
                // and its cell, then adds spacing rows and the instruction line above the buttons.
                body = body + "</tbody>";
                body = body + @"</table>
                                                                    </td>
                                                                </tr>
                                                                <tr>
                                                                    <td height='20'></td>
                                                                </tr>
                                                                <tr>
                                                                    <td height='20'></td>
                                                                </tr>
                                                                <tr>
                                                                    <td>Để tiến hành duyệt yêu cầu trên, vui lòng nhấn vào nút <u>DUYỆT / KHÔNG DUYỆT</u> dưới đây.</td>
                                                                </tr>
                                                                <tr>
                                                                    <td height='10'></td>
                                                                </tr>
                                                                <tr>
                                                                    <td height='40'>";
                // The approve and reject links differ only in the last path part, 1 for approve
                // and 0 for reject, placed after the key. The key is inserted without encoding, so
                // it must contain only characters that are valid in a URL path.
                body = body + "<a href='https://portal.example/chuyen-ca/" + Key + "/1' title='Duyệt' style='background-color: #4bba29; border: 8px solid #4bba29; border-left: 12px solid #007361; border-right: 12px solid #007361; color: #fff; display: inline-block; padding: 0 5px; font-family: Arial,Helvetica,sans-serif; font-size: 13px; line-height: 1.3em; text-align: center; text-decoration: none; text-transform: uppercase' target='_blank'>Duyệt</a>";
                body = body + "<a href='https://portal.example/chuyen-ca/" + Key + "/0' title='Không duyệt' style='margin-left: 10px; background-color: #ee2f4b; border: 8px solid #ee2f4b; border-left: 12px solid #fdd913; border-right: 12px solid #fdd913; padding: 0 5px; color: #fff; display: inline-block; font-family: Arial,Helvetica,sans-serif; font-size: 13px; line-height: 1.3em; text-align: center; text-decoration: none; text-transform: uppercase' target='_blank'>Không duyệt</a>";
                // The rest of the template closes the button cell and adds a sign-off, a no-reply
                // note and a footer, then closes every table opened in the first block.
                body = body + @"</td>
                                                                </tr>
                                                                <tr>
                                                                    <td height='10'></td>
                                                                </tr>
                                                            </tbody>
                                                        </table>
                                                        <div style='height: 10px; line-height: 10px; font-size: 10px'>&nbsp;</div>
                                                        <table cellpadding='0' cellspacing='0' border='0' align='center' width='90%' style='border-collapse: collapse; border-spacing: 0; margin: 0 auto; max-width: 90%; min-width: 90%; width: 90%'>
                                                            <tbody>
                                                                <tr>
                                                                    <td align='left' valign='top'>
                                                                        <div style='line-height: 26px'><span style='font-family: Arial,sans-serif; font-size: 14px; line-height: 26px; color: #888888'>Trân Trọng,</span></div>
                                                                    </td>
                                                                </tr>
                                                            </tbody>
                                                        </table>
                                                        <div style='height: 30px; line-height: 30px; font-size: 28px'>&nbsp;</div>
                                                        <div style='height: 1px; line-height: 1px; font-size: 1px; border-top-width: 1px; border-top-style: solid; border-top-color: #ebf3f2'>&nbsp;</div>
                                                        <div style='height: 25px; line-height: 25px; font-size: 23px'>&nbsp;</div>
                                                        <table cellpadding='0' cellspacing='0' border='0' align='center' width='90%' style='border-collapse: collapse; border-spacing: 0; margin: 0 auto; max-width: 90%; min-width: 90%; width: 90%'>
                                                            <tbody>
                                                                <tr>
                                                                    <td align='left' valign='top'>
                                                                        <div style='line-height: 26px'>
                                                                            <span style='font-family: Arial,sans-serif; font-size: 12px; line-height: 26px; color: #888888'><strong>Ghi chú</strong>: Vui lòng không trả lời email này. Email này đã được gửi từ một hòm thư chỉ có chức năng thông báo và không thể nhận email gửi đến.</span>
                                                                        </div>
                                                                    </td>
                                                                </tr>
                                                            </tbody>
                                                        </table>
                                                        <div style='height: 25px; line-height: 25px; font-size: 33px'>&nbsp;</div>
                                                        <table cellpadding='0' cellspacing='0' border='0' align='center' style='border-top: 1px solid #bdecae; border-bottom: 1px solid #bdecae; width: 100%; padding: 15px 0; background-color: #ec1c24; color: #FFF'>
                                                            <tbody>
                                                                <tr>
                                                                    <td align='left' valign='top'>
                                                                        <table width='100%' align='center' border='0' cellspacing='0' cellpadding='0' style='border-collapse: separate; border-spacing: 0'>
                                                                            <tbody>
                                                                                <tr>
                                                                                    <td align='left' style='height: 30px; width: 100%; text-align: center; font-size: 22px' valign='top'>Passion...with innovation...</td>
                                                                                </tr>
                                                                            </tbody>
                                                                        </table>
                                                                    </td>
                                                                </tr>
                                                            </tbody>
                                                        </table>
                                                    </td>
                                                </tr>
                                            </tbody>
                                        </table>
                                        <div style='height: 15px; line-height: 15px; font-size: 13px'>&nbsp;</div>
                                        <table cellpadding='0' cellspacing='0' border='0' align='center' width='90%' style='border-collapse: collapse; border-spacing: 0; margin: 0 auto; max-width: 90%; min-width: 90%; width: 90%'>
                                            <tbody>
                                                <tr>
                                                    <td align='center' valign='top'>
                                                        <div style='line-height: 15px'><span style='font-family: Arial,sans-serif; font-size: 10px; line-height: 15px; color: #adadad'>Copyright @ 2018 by Company</span></div>
                                                    </td>
                                                </tr>
                                            </tbody>
                                        </table>
                                        <div style='height: 30px; line-height: 30px; font-size: 28px'>&nbsp;</div>
                                    </td>
                                </tr>
                            </tbody>
                        </table>
                    </td>
                </tr>
            </tbody>
        </table>";
            }
            // Returns either the full HTML or "" when the record lookup failed.
            return body;
        }

        /// <summary>
        /// Runs each time the grid loads, including on grid callbacks. It clears the grid's alert
        /// and, once a filter has been applied in this session, binds again with the values in the
        /// date boxes. Before the first filter, the data source keeps whatever parameter defaults
        /// the markup gives it.
        /// </summary>
        protected void gvTimeSheet_Load(object sender, EventArgs e)
        {
            gvTimeSheet.JSProperties["cpAlert"] = "";
            // The cast assumes the session value is a bool, which is the only type this page
            // stores under that key.
            if (Session["needBind"] != null && (bool)Session["needBind"])
            {
                filtering();
            }
        }

        /// <summary>
        /// Inline-edit path for a shift change. It validates the edit-form controls, stores the
        /// request without a BlockStatus key and mails a short notice to fixed addresses. Unlike
        /// the popup path, this one does not compare the row's employee with the signed-in user.
        /// </summary>
        protected void gvTimeSheet_RowUpdating(object sender, DevExpress.Web.Data.ASPxDataUpdatingEventArgs e)
        {
            ASPxGridView gv = sender as ASPxGridView;
            try
            {
                // Both template controls are looked up inside the NewShift column's edit cell. If
                // either is missing the method returns, and the finally block still cancels the
                // edit.
                ASPxComboBox cbNewShift = gv.FindEditRowCellTemplateControl(gv.Columns["NewShift"] as GridViewDataColumn, "cbNewShift") as ASPxComboBox;
                ASPxTextBox txComments = gv.FindEditRowCellTemplateControl(gv.Columns["NewShift"] as GridViewDataColumn, "txComments") as ASPxTextBox;

                if (cbNewShift == null || txComments == null) { return; }

                // Reads the editing row's key field as one value. Its text must split on '|' into
                // exactly four parts: employee id, working date, current shift and employee name.
                // Any other count skips all work.
                object values = gv.GetRowValues(gv.EditingRowVisibleIndex, new string[] { gv.KeyFieldName });
                if (values == null) { return; }

                string[] MyArr = values.ToString().Split('|');
                if (MyArr != null && MyArr.Length == 4)
                {
                    string EmployeeId = MyArr[0];
                    string WorkingDates = MyArr[1];
                    string OldShift = MyArr[2];
                    string EmployeeName = MyArr[3];
                    string cbNewShifts = string.Empty;
                    // This compares the combo's Value, not its Text as Message does, with the
                    // current shift. The same three rules and messages apply, in the same order.
                    if (cbNewShift.Value != null)
                    {
                        cbNewShifts = Convert.ToString(cbNewShift.Value);
                        if (cbNewShifts == OldShift)
                        {
                            gv.JSProperties["cpAlert"] = "Bạn phải chọn Ca đổi khác Ca làm việc!";
                            return;
                        }
                    }
                    else
                    {
                        gv.JSProperties["cpAlert"] = "Bạn chưa chọn ca đổi!";
                        return;
                    }
                    if (string.IsNullOrEmpty(txComments.Text))
                    {
                        gv.JSProperties["cpAlert"] = "Bạn chưa nhập lý do!";
                        return;
                    }

                    // No BlockStatus is set, so a request made here has no approval key and is
                    // never read back by Email.
                    EditWorkPlan obj = new EditWorkPlan
                    {
                        EmployeeId = Convert.ToInt32(EmployeeId),
                        WorkingDate = Convert.ToDateTime(WorkingDates),
                        ShiftType = cbNewShifts,
                        Comment = txComments.Text
                    };
                    // Mail goes out only when Insert reports success. If it fails, the edit is
                    // cancelled with no alert.
                    if (obj != null && new EditWorkPlanBL().Insert(obj))
                    {
                        bool enableSSL = true;
                        // Names, shifts and the comment are HTML-encoded. The date is the raw text
                        // taken from the row key.
                        string body = $@"<html><body><p>Tên NV: {HttpUtility.HtmlEncode(EmployeeName)}</p><p>Ngày đổi ca: {WorkingDates}</p><p>Ca đổi: {HttpUtility.HtmlEncode(OldShift)} -> {HttpUtility.HtmlEncode(cbNewShifts)}</p><p>Lý do: {HttpUtility.HtmlEncode(obj.Comment)}</p></body></html>";
                        using (System.Net.Mail.MailMessage mail = new System.Net.Mail.MailMessage())
                        {
                            mail.From = new MailAddress("system@vendor.example");
                            mail.To.Add("hr.two@company.example");
                            mail.To.Add("hr.three@company.example");
                            mail.CC.Add("hr.one@company.example");
                            mail.CC.Add("dev.one@vendor.example");
                            mail.Subject = "[System - Working Plan] - Nhân viên đăng ký đổi ca";
                            mail.Body = body;
                            mail.IsBodyHtml = true;
                            // Uses a second SMTP account on port 587 with SSL, with its password
                            // read from a different appSettings key.
                            using (SmtpClient smtp = new SmtpClient("mail.vendor.example", 587))
                            {
                                smtp.Credentials = new System.Net.NetworkCredential("system@vendor.example", System.Configuration.ConfigurationManager.AppSettings["SystemSmtpPassword"]);
                                smtp.EnableSsl = enableSSL;
                                smtp.Send(mail);
                            }
                        }
                    }
                }
            }
            catch
            {
                // Rethrows the original exception unchanged. The finally block still runs first
                // and closes the edit form.
                throw;
            }
            finally
            {
                // The update is always cancelled, so the grid never writes through its data
                // source: the row itself stays as it was and the request lives only in the
                // EditWorkPlan record. CancelEdit closes the edit form after every return path and
                // after exceptions.
                e.Cancel = true;
                gv.CancelEdit();
            }
        }

        /// <summary>
        /// Start of the range. filtering reads its text, and Page_Load fills it on the first
        /// request.
        /// </summary>
        protected ASPxDateEdit txFromDate;

        protected ASPxDateEdit txToDate;

        protected ASPxButton FilterButton;

        /// <summary>
        /// Callback panel around the filter. filtering writes its date-format alert here.
        /// </summary>
        protected ASPxCallbackPanel ASPxCallbackPanel1;

        /// <summary>
        /// Grid whose data comes from odsWorkplan. Its Load and RowUpdating handlers are above.
        /// </summary>
        protected ASPxGridView gvTimeSheet;

        /// <summary>
        /// Data source whose username, empId, from and to parameters are set in filtering before
        /// each bind.
        /// </summary>
        protected global::System.Web.UI.WebControls.ObjectDataSource odsWorkplan;

        /// <summary>
        /// Popup holding the shift-change form. The generated Save link hides it after starting the
        /// save callback.
        /// </summary>
        protected ASPxPopupControl pcImport;

        protected ASPxPanel Panel1;

        /// <summary>
        /// Callback panel for the popup. cp2_Callback sets its alert for validation and success
        /// messages.
        /// </summary>
        protected ASPxCallbackPanel ASPxCallbackPanel2;

        protected ASPxFormLayout ASPxFormLayout1;

        /// <summary>
        /// Shift chooser. timeshift fills it, and both Message and the save step read its text.
        /// </summary>
        protected ASPxComboBox cbShift;

        /// <summary>
        /// Reason box. Its text must not be empty and is stored as the request comment.
        /// </summary>
        protected ASPxButtonEdit txreason;

        /// <summary>
        /// Holds the Save link that the edit step writes for each request.
        /// </summary>
        protected global::System.Web.UI.WebControls.Literal ltrbSave;
    }

}
