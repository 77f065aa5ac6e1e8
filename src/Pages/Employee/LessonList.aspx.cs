/*
 * Binds the signed-in account's lessons of type "Other" to a repeater on every request, postbacks
 * included.
 */
using LogicTier.Controllers;
using System;
using System.Web.UI.WebControls;
using WebApplication.Code;

namespace WebApplication.Pages.Employee
{
    public partial class LessonList : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            load();
        }

        private void load()
        {            
            var ls = new LessonsBL().getByPC(null, userInfo.AccountId, null, "Other");
            // When the lookup returns null, the repeater is left unbound.
            if (ls != null)
            {
                rpLesson.DataSource = ls;
                rpLesson.DataBind();
            }
        }
    }
}
