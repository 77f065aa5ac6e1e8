/*
 * Shows today's check-in and check-out state for the logged-in employee at the selected outlet.
 * Outlets_Init loads the employee's outlets for today and preselects the first one. Control Init
 * runs before Page_Load, so the outlet is set when getAttendant runs on the first GET.
 * getAttendant reads today's attendance records for that outlet and switches each panel between
 * its upload area and its stored image.
 */
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.HtmlControls;
using WebApplication.Code;
using WebApplication.Services;

namespace WebApplication.Pages.Employee
{
    public partial class Support : Permission
    {
        private string TAG = "Attendance";

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                getAttendant(null);
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
            }
        }

        /// <summary>
        /// A record of type "In" replaces the check-in panel with its image and shows the check-out
        /// panel. A record of type "Out" then replaces the check-out panel with its image. With no
        /// outlet or no records, only the check-out parts are hidden.
        /// </summary>
        private void getAttendant(string stype)
        {
            if (userInfo == null)
            {
                return;
            }

            Nullable<Int32> shopId = null;
            if (Outlets.Value != null)
            {
                shopId = Convert.ToInt32(Outlets.Value);
            }
            else
            {
                dvPanelOut.Visible = false;
                imgCheckOut.Visible = false;
                return;
            }

            // Only the first record of each type is used, and the type match is exact and
            // case-sensitive.
            List<Attendance> listAttendance
                = new AttendanceBL().getByReferences(userInfo.EmployeeId, shopId, DateTime.Now.ToString(m_Dateformat), null).ToList();
            if (listAttendance != null && listAttendance.Count > 0)
            {
                Attendance attendanceIn = listAttendance.AsEnumerable().Where(r => r.aType == "In").FirstOrDefault();
                if (attendanceIn != null)
                {
                    dvPanelIn.Visible = false;
                    imgCheckIn.Visible = true;
                    imgCheckIn.Value = attendanceIn.BinaryImg;

                    dvPanelOut.Visible = true;
                    imgCheckOut.Visible = false;
                }
                Attendance attendanceOut = listAttendance.AsEnumerable().Where(r => r.aType == "Out").FirstOrDefault();
                if (attendanceOut != null)
                {
                    dvPanelOut.Visible = false;
                    imgCheckOut.Visible = true;
                    imgCheckOut.Value = attendanceOut.BinaryImg;
                }
            }
            else
            {
                dvPanelOut.Visible = false;
                imgCheckOut.Visible = false;
                return;
            }
          
        }
          
        protected void Outlets_Init(object sender, EventArgs e)
        {
            odsOutlet.SelectParameters["empId"].DefaultValue = userInfo.EmployeeId.ToString();
            odsOutlet.SelectParameters["wkDate"].DefaultValue = DateTime.Now.ToString(m_Dateformat);
            odsOutlet.DataBind();
            Outlets.DataBind();

            // With no outlets for today nothing is selected, so getAttendant hides the check-out
            // parts and returns.
            if (Outlets.Items.Count > 0)
            {
                Outlets.SelectedIndex = 0;
            }
        }
    }
}
