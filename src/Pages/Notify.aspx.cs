/*
 * Lists notification articles in a date-filtered grid and adds, edits, saves and deletes them
 * through a popup form driven by DevExpress callbacks. Page_Load fills the filter dates on the
 * first request, and DataCallback rebinds gvNotify when the client asks. PopupCallback takes a
 * "command;id" string: "edit" loads an article of type "Notify" into the form, "new" clears
 * nothing but prepares a Save link, "save" checks the form and stores it through ArticlesBL, and
 * "delete" removes an article by id. Each outcome reaches the client through the cpAlert JS
 * property, which is reset at the start of every popup callback.
 */
using DevExpress.Web;
using LogicTier.Bases;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApplication.Code;

namespace WebApplication.Pages
{
    public class Notify : Permission
    {
        protected ASPxFormLayout SearchFormLayout;
        protected ASPxDateEdit fFromDate;
        protected ASPxDateEdit fToDate;
        protected ASPxButton FilterButton;
        protected ASPxCallbackPanel DataCallback;
        protected ASPxGridView gvNotify;
        protected ObjectDataSource odsNotify;
        protected ASPxHiddenField hdfKey;
        protected ASPxPopupControl popupEdit;
        protected ASPxPanel Panel1;
        protected ASPxCallbackPanel PopupCallback;
        protected ASPxFormLayout ASPxFormLayout1;
        protected ASPxButtonEdit txtNotifyName;
        protected ASPxMemo memoContent;
        protected HiddenField hfId;
        protected ASPxDateEdit deDatePost;
        protected ASPxRadioButtonList rdStatus;
        protected ASPxCheckBoxList clbRegion;
        protected ASPxCheckBoxList clbPosition;
        protected Literal ltrbSave;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // cpAlert is given an empty value so client script that reads it after a callback
                // finds it defined.
                DataCallback.JSProperties["cpAlert"] = "";
                DateTime now = DateTime.Now;
                DateTime firstDayOfMonth = new DateTime(now.Year, now.Month, 1);

                // The start date defaults to yesterday.
                fFromDate.Text = DateTime.Now.AddDays(-1).ToString(m_Dateformat);
                // The end date is the last day of the current month: on 15 March, the first day is
                // 1 March, adding a month gives 1 April, and subtracting a day gives 31 March.
                fToDate.Text = firstDayOfMonth.AddMonths(1).AddDays(-1).ToString(m_Dateformat);
            }
        }
        protected void DataCallback_Callback(object sender, CallbackEventArgsBase e)
        {
            // The callback parameter is ignored; rebinding makes the grid query its data source
            // again.
            gvNotify.DataBind();
        }
        protected void PopupCallback_Callback(object sender, CallbackEventArgsBase e)
        {
            PopupCallback.JSProperties["cpAlert"] = "";
            // Parameters must have exactly two ';'-separated parts, such as "edit;12"; any other
            // shape does nothing and leaves cpAlert empty.
            string[] param = e.Parameter.Split(';');
            if (param.Length == 2)
            {
                #region Edit
                if (param[0] == "edit")
                {
                    // Looks the article up by id, restricted to type "Notify"; if nothing matches,
                    // FirstOrDefault gives null and the form is left unchanged.
                    Articles info = ArticlesBL.GetList( Convert.ToInt32(param[1]), "Notify").FirstOrDefault();
                    if (info != null && info.Id > 0)
                    {
                        txtNotifyName.Value = info.ArticleName;
                        memoContent.Value = info.ArticleContent;
                        deDatePost.Value = info.DatePost;
                        // Position and Region are stored as ';'-joined item values, so "1;3"
                        // selects the checkbox items whose values are 1 and 3.
                        string[] Positions = info.Position.Split(';');
                        string[] Regions = info.Region.Split(';');

                        for (int i = 0; i < rdStatus.Items.Count; i++)
                        {
                            // Exactly the radio item whose value equals StatusId is selected, and
                            // every other item is cleared.
                            rdStatus.Items[i].Selected = (info.StatusId == Convert.ToInt32(rdStatus.Items[i].Value));
                        }

                        for (int i = 0; i < clbPosition.Items.Count; i++)
                        {
                            clbPosition.Items[i].Selected = Positions.Contains(clbPosition.Items[i].Value.ToString());
                        }

                        for (int i = 0; i < clbRegion.Items.Count; i++)
                        {
                            clbRegion.Items[i].Selected = Regions.Contains(clbRegion.Items[i].Value.ToString());
                        }
                        // The Save link carries this article's id, so the following "save"
                        // callback writes back to the same record using the values posted from the
                        // form.
                        ltrbSave.Text = "<a onclick=\"javascript: PopupCallback.PerformCallback('save;" + param[1] + "');\"  title='' class='btn btn-danger'>Save</a> ";
                    }
                }
                #endregion

                #region add
                else if (param[0] == "new")
                {
                    // A new article uses -1 as its id in place of an existing article's.
                    ltrbSave.Text = "<a onclick=\"javascript: PopupCallback.PerformCallback('save;-1');\"  title='' class='btn btn-danger'>Save</a> ";
                }
                #endregion

                #region save
                else if (param[0] == "save")
                {
                    // Each selected value is appended with a leading ';': choosing 2 and 5 gives
                    // ";2;5", and Remove(0, 1) later turns it into "2;5".
                    string Positions = string.Empty;
                    string Regions = string.Empty;
                    for (int i = 0; i < clbPosition.Items.Count; i++)
                    {
                        if (clbPosition.Items[i].Selected == true)
                        {
                            Positions += ";" + clbPosition.Items[i].Value?.ToString();
                        }
                    }
                    for (int i = 0; i < clbRegion.Items.Count; i++)
                    {
                        if (clbRegion.Items[i].Selected == true)
                        {
                            Regions += ";" + clbRegion.Items[i].Value?.ToString();
                        }
                    }

                    // Checks run in order, and the first failing one puts its message in cpAlert
                    // and returns before anything is saved.
                    if (String.IsNullOrEmpty(txtNotifyName.Text))
                    {
                        PopupCallback.JSProperties["cpAlert"] = "Nhập tên thông báo";
                        return;
                    }

                    if (String.IsNullOrEmpty(memoContent.Text))
                    {
                        PopupCallback.JSProperties["cpAlert"] = "Nhập nội dung";
                        return;
                    }

                    // A date value whose string form is empty counts as no date chosen.
                    if (String.IsNullOrEmpty(Util.ToString(deDatePost.Value)))
                    {
                        PopupCallback.JSProperties["cpAlert"] = "Chưa chọn ngày post thông báo";
                        return;
                    }

                    if (rdStatus.SelectedIndex == -1)
                    {
                        PopupCallback.JSProperties["cpAlert"] = "Chưa chọn trạng thái post thông báo";
                        return;
                    }

                    // Both lists must have at least one selection here; this is also what keeps
                    // Remove(0, 1) below from running on an empty string.
                    if (String.IsNullOrWhiteSpace(Regions))
                    {
                        PopupCallback.JSProperties["cpAlert"] = "Chưa chọn khu vực post thông báo";
                        return;
                    }
                    if (String.IsNullOrWhiteSpace(Positions))
                    {
                        PopupCallback.JSProperties["cpAlert"] = "Chưa chọn chức vụ post thông báo";
                        return;
                    }

                    // The id comes from the Save link, either an existing article's id or -1 for a
                    // new one, and the type is fixed to "Notify".
                    Articles info = new Articles()
                    {
                        Id = Convert.ToInt32(param[1]),
                        ArticleName = txtNotifyName.Text,
                        ArticleType = "Notify",
                        ArticleContent = memoContent.Text,
                        DatePost = Convert.ToDateTime(deDatePost.Value),
                        Position = Positions.Remove(0, 1),
                        Region = Regions.Remove(0, 1),
                        StatusId = Convert.ToInt32(rdStatus.SelectedItem.Value),
                        StatusName = rdStatus.SelectedItem.Text.ToString(),
                    };
                    if (info != null)
                    {
                        // A Save result greater than zero counts as success; zero or less shows
                        // the failure message.
                        if (ArticlesBL.Save(info) > 0)
                        {
                            PopupCallback.JSProperties["cpAlert"] = "Thành công";
                            return;
                        }
                        else
                        {
                            PopupCallback.JSProperties["cpAlert"] = "KHÔNG thành công";
                            return;
                        }
                    }
                }
                #endregion

                #region Delete
                else if (param[0] == "delete")
                {
                    // Deletion uses the id from the parameter and applies the same rule, where a
                    // result above zero means success.
                    if (ArticlesBL.Delete(Convert.ToInt32(param[1])) > 0)
                    {
                        PopupCallback.JSProperties["cpAlert"] = "Thành công";
                        return;

                    }
                    else
                    {
                        PopupCallback.JSProperties["cpAlert"] = "KHÔNG thành công";
                        return;
                    }
                }
                #endregion
            }
        }

        protected void deDatePost_Init(object sender, EventArgs e)
        {
            // The post date defaults to the current time when the control initialises; loading an
            // article for editing replaces it with the stored date.
            deDatePost.Value = DateTime.Now;
        }
    }
}
