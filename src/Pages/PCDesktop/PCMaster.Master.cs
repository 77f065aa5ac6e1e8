/*
 * Rebuilds the navigation menu on every load and handles logout. BuildMenu reads the menu rows
 * from MenuBL().getPCDesktop() and turns them into a tree. Each created item is stored by MenuId
 * and placed under its parent's item if that parent appeared earlier in the list. Items whose
 * ParentId converts to an empty string go at the top level.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using DevExpress.Web;
using LogicTier.Models;
using LogicTier.Controllers;

namespace WebApplication.Pages.PCDesktop
{
    public partial class PCMaster : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Page.Header.DataBind();
            // The menu is cleared and rebuilt on every request, postbacks included.
            NavMenu.Items.Clear();
            BuildMenu(NavMenu);
        }

        protected void BuildMenu(DevExpress.Web.ASPxMenu menu)
        {
            // With no UserInfo in session no items are built and the menu stays empty.
            var clUserInfo = (LogicTier.Models.Employee)Session["UserInfo"];

            List < Menu> data = new MenuBL().getPCDesktop();
            if(data != null && data.Count > 0)
            {
                if(clUserInfo != null)
                {
                    Dictionary<string, MenuItem> pages = new Dictionary<string, MenuItem>();
                    for (int i = 0; i < data.Count; ++i)
                    {
                        MenuItem item = CreateMenuItem(data[i]);
                        string key = data[i].MenuId.ToString();
                        string parent = data[i].ParentId.ToString();
                        // Row order matters: a child listed before its parent is neither nested
                        // nor top-level, so it is not shown, though it is still stored and its own
                        // children can attach to it.
                        if (pages.ContainsKey(parent))
                        {
                            pages[parent].Items.Add(item);
                        }
                        else if (parent == "")
                        {
                            menu.Items.Add(item);
                        }

                        // Dictionary.Add throws on a repeated MenuId, which stops the build.
                        pages.Add(key, item);
                    }
                }
                
            }
        }

        private MenuItem CreateMenuItem(Menu row)
        {
            MenuItem item = new MenuItem{ Text = row.MenuName, NavigateUrl = row.Url };
            return item;
        }

        protected void btLogOut_Click(object sender, EventArgs e)
        {
            // The session is abandoned before redirecting so the login page starts without the old
            // UserInfo.
            Session.Abandon();
            Response.Redirect("~/Pages/Account/Login.aspx");
        }
    }
}
