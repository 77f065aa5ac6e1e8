/*
 * Shows the logged-in employee's profile on the first request. The record is looked up by user
 * name through EmployeeBL and copied into literals and labels. The EmployeeId is placed in hdfKey.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LogicTier.Controllers;
using LogicTier.Models;
using DevExpress.Web;
using WebApplication.Code;
namespace WebApplication.Pages.PCDesktop
{
    public partial class PCProfile : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                load();
            }
        }

        private void load()
        {
            LogicTier.Models.Employee em = new EmployeeBL().getByUserName(userInfo.UserName);
            ltr1.Text = em.EmployeeName;
            ltr2.Text = em.Position;
            lb0.Text = em.EmployeeCode;
            lb1.Text = em.EmployeeName;
            // A null Sex leaves the label empty; true shows "Nam" and false shows "Nữ".
            lb2.Text = em.Sex == null ? "" : (em.Sex.Value ? "Nam" : "Nữ");
            // A null Birthday leaves the literal's text null; otherwise it is shown as
            // day/month/year.
            ltrdate1.Text = em.Birthday?.ToString("dd/MM/yyyy");
            lb3.Text = em.IdNumber;
            lb4.Text = em.Phone;
            lb5.Text = em.Email;
            lb6.Text = em.Address;
            lb7.Text = em.AccountName;
            lb8.Text = em.ParentName;
            lb9.Text = em.UserName;
            // The hidden field makes the employee ID available to client-side script on this page.
            hdfKey.Set("EmployeeId", em.EmployeeId);
        }
    }
}
