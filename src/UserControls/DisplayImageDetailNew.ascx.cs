using System;
using System.Collections.Generic;
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Linq;

namespace WebApplication.UserControls
{
    public partial class DisplayImageDetailNew : System.Web.UI.UserControl
    {
        /// <summary>
        /// One slide of the comparison view. img1 and img3 come from the previous month's exported
        /// images and img2 and img4 from the report day's, paired by index.
        /// </summary>
        private class imgQuariza
        {
            public string Account { set; get; }
            public string ShopName { set; get; }
            public string ReportDate { set; get; }
            public string EmployeeName { set; get; }
            public string Product { get; set; }
            public string Model { get; set; }
            public byte[] img1
            {
                set; get;
            }
            public byte[] img2 { set; get; }
            public byte[] img3 { set; get; }
            public byte[] img4 { set; get; }
        }

        private class DisplayResult
        {
            public string Account { set; get; }
            public string ShopName { set; get; }
            public string ReportDate { set; get; }
            public string EmployeeName { set; get; }
            public byte[] Pic { set; get; }
            public List<imgQuariza> imgQuariza { get; set; }
            public DataTable dtDisplay { get; set; }
            public DataTable dtnewDisplay { get; set; }
        }

        public LogicTier.Models.Employee userInfo
        {
            get { return (LogicTier.Models.Employee)Session["UserInfo"]; }
        }
        /// <summary>
        /// Never returns null: an unset or cleared value reads as 0, and the image queries then
        /// receive 0.
        /// </summary>
        public int? shopId
        {
            get
            {
                if (this.ViewState["shopId"] != null)
                    return Convert.ToInt32(this.ViewState["shopId"]);
                else
                    return 0;
            }
            set
            {
                this.ViewState["shopId"] = value;
            }
        }

        /// <summary>
        /// An unset value reads as the string "0", not null. LstImage passes it as both ends of its
        /// date range.
        /// </summary>
        public string rpDate
        {
            get
            {
                if (this.ViewState["rpDate"] != null)
                    return this.ViewState["rpDate"] as string;
                else
                    return "0";
            }
            set
            {
                this.ViewState["rpDate"] = value;
            }
        }

        public string ShopName
        {
            get
            {
                if (this.ViewState["ShopName"] != null)
                    return this.ViewState["ShopName"] as string;
                else
                    return "0";
            }
            set
            {
                this.ViewState["ShopName"] = value;
            }
        }


        /// <summary>
        /// The list is queried once and then served from view state for later postbacks. The getter
        /// returns the stored list itself, so flags set on its items (see Delete) survive later
        /// postbacks. The date range is the single day rpDate.
        /// </summary>
        private List<ImageDisplay> LstImage
        {
            get
            {
                // BindIamgeSilde makes the same user name substitution; the two must stay in step.
                string currentUser = userInfo.UserName == "QUARIZA" ? "Draviria" : userInfo.UserName;
                var lstImage = new List<ImageDisplay>();
                if (this.ViewState["IMAGE"] != null)
                {
                    lstImage = (List<ImageDisplay>)this.ViewState["IMAGE"];
                }
                else
                {
                    lstImage = new ImageDisplayBL().dataRaw(null, null, null, shopId, null, null, null, rpDate, rpDate, null, null, null, null, null, currentUser);
                }
                this.ViewState["IMAGE"] = lstImage;
                return (List<ImageDisplay>)this.ViewState["IMAGE"];
            }
        }
        /// <summary>
        /// Nothing is bound here. The host sets shopId and rpDate and then calls BindData, because
        /// the image list is loaded from those values on first use.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        public List<ImageDisplay> bindImge(string product)
        {
            // The product match ignores case, and items flagged Deleted are left out.
            return LstImage.Where(w => w.Product.ToLower() == product.ToLower() && w.Deleted == false).ToList();

        }

        public void BindData()
        {
            rptREF.DataSource = bindImge("REF");
            rptREF.DataBind();
            rptWM.DataSource = bindImge("WM");
            rptWM.DataBind();
            rptRAC.DataSource = bindImge("RAC");
            rptRAC.DataBind();
            rptVC.DataSource = bindImge("VC");
            rptVC.DataBind();
            rptAP.DataSource = bindImge("AP");
            rptAP.DataBind();
            rptRC.DataSource = bindImge("RC");
            rptRC.DataBind();
        }

        /// <summary>
        /// Builds the comparison slides and always returns at least one. Any slot with no picture
        /// gets the placeholder image.
        /// </summary>
        private List<imgQuariza> BindIamgeSilde(int? ShopId, string ReportDate)
        {
            int empPosition = 0;
            // Any other position falls through to 0, the same as PC.
            if (userInfo.Position == "PC")
            {
                empPosition = 0;
            }
            else if (userInfo.Position == "Sup")
            {
                empPosition = 1;
            }
            else if (userInfo.Position == "PM")
            {
                empPosition = 2;
            }
            else if (userInfo.Position == "Admin")
            {
                empPosition = 3;
            }

            // This gives the previous calendar month, from the 1st to its last day: a report day
            // in March gives 1 to 28 or 29 February. ReportDate must parse as a date, so rpDate's
            // unset "0" throws FormatException here.
            DateTime date = Convert.ToDateTime(ReportDate).AddMonths(-1);
            DateTime lastMonth = new DateTime(date.Year, date.Month, 1);
            DateTime lastDayOfMonth = lastMonth.AddMonths(1).AddDays(-1);

            string currentUser = userInfo.UserName == "QUARIZA" ? "Draviria" : userInfo.UserName;

            var lstImgGPL = new ImageDisplayBL().dataRaw(null, null, null, ShopId, null, null, null, ReportDate, ReportDate, null, null, null, null, empPosition, currentUser, true);
            var lstImgQUARIZA = new ImageDisplayBL().dataRaw(null, null, null, ShopId, null, null, null, lastMonth.ToString("yyyy-MM-dd"), lastDayOfMonth.ToString("yyyy-MM-dd"), null, null, null, null, empPosition, currentUser, true);

            var imgQuarizaList = new List<imgQuariza>();
            // Read once per call; every placeholder slot shares this one array.
            var fileName = HttpContext.Current.Server.MapPath("/Content/Images/image_not_available.jpg");
            var imageNotAvailable = System.IO.File.ReadAllBytes(fileName);
            if (lstImgGPL != null && lstImgGPL.Count > 0)
            {
                var lstImgGPLexport = lstImgGPL.Where(getImage => getImage.isExport == true).ToList();
                var lstImgDPLexport = lstImgQUARIZA.Where(getImage => getImage.isExport == true).ToList();
                if (lstImgGPLexport != null && lstImgGPLexport.Count > 0)
                {
                    // The longer of the two lists, rounded up to an even number, because each
                    // slide takes two items from each list. For example, 3 current and 5 previous
                    // images give 6, so slides are built for i = 0, 2 and 4.
                    int row = lstImgGPLexport.Count > lstImgDPLexport.Count ? lstImgGPLexport.Count : lstImgDPLexport.Count;
                    row = row % 2 != 0 ? row + (2 - (row % 2)) : row;
                    for (int i = 0; i < row; i += 2)
                    {
                        imgQuariza img = new imgQuariza();
                        // Slide details come from the current list only. Past its end the index
                        // throws, and the details stay null.
                        try
                        {
                            img.ShopName = lstImgGPLexport[i].ShopName;
                            img.ReportDate = Convert.ToDateTime(ReportDate).ToString("yyyy-MM-dd");
                            img.Product = lstImgGPLexport[i].Product;
                            img.Model = lstImgGPLexport[i].Model;
                        }
                        catch
                        {

                        }

                        // An index past the end of either list throws and is caught, and that slot
                        // gets the placeholder.
                        try
                        {
                            img.img1 = lstImgDPLexport[i].BinaryImg;
                        }
                        catch
                        {
                            img.img1 = imageNotAvailable;
                        }

                        try
                        {
                            img.img2 = lstImgGPLexport[i].BinaryImg;
                        }
                        catch
                        {
                            img.img2 = imageNotAvailable;
                        }

                        try
                        {
                            img.img3 = lstImgDPLexport[i + 1].BinaryImg;
                        }
                        catch
                        {
                            img.img3 = imageNotAvailable;
                        }


                        try
                        {
                            img.img4 = lstImgGPLexport[i + 1].BinaryImg;
                        }
                        catch
                        {
                            img.img4 = imageNotAvailable;
                        }
                        imgQuarizaList.Add(img);

                    }
                }
                else
                {
                    // Images exist but none is marked for export, so the result is one slide of
                    // placeholders.
                    imgQuariza img = new imgQuariza();
                    try
                    {
                        img.ShopName = lstImgGPL[0].ShopName;
                        img.ReportDate = Convert.ToDateTime(ReportDate).ToString("yyyy-MM-dd");
                    }
                    catch
                    {

                    }


                    img.img1 = imageNotAvailable;
                    img.img2 = imageNotAvailable;
                    img.img3 = imageNotAvailable;
                    img.img4 = imageNotAvailable;

                    imgQuarizaList.Add(img);
                }

            }
            else
            {
                // No images for the report day: one slide of placeholders.
                imgQuariza img = new imgQuariza();
                try
                {
                    img.ShopName = lstImgGPL[0].ShopName;
                    img.ReportDate = Convert.ToDateTime(ReportDate).ToString("yyyy-MM-dd");
                }
                catch
                {

                }

                img.img1 = imageNotAvailable;
                img.img2 = imageNotAvailable;
                img.img3 = imageNotAvailable;
                img.img4 = imageNotAvailable;

                imgQuarizaList.Add(img);
            }

            return imgQuarizaList;
        }

        protected void aspxCallbackLoadImage_Callback(object sender, CallbackEventArgsBase e)
        {
            // Checked ids from every product repeater are joined as "id,", so the string ends with
            // a comma and is empty when nothing is checked. Each repeater item must contain
            // ckchoose and lblId controls, or the cast or the Text access throws.
            string MuticheckboxId = "";
            foreach (var item in rptREF.Items)
            {
                var ckChoose = (DevExpress.Web.ASPxCheckBox)((RepeaterItem)item).FindControl("ckchoose");
                if (ckChoose.Checked == true)
                {
                    Label lblId = (Label)((RepeaterItem)item).FindControl("lblId");
                    MuticheckboxId += lblId.Text + ",";
                }
            }
            foreach (var item in rptWM.Items)
            {
                var ckChoose = (DevExpress.Web.ASPxCheckBox)((RepeaterItem)item).FindControl("ckchoose");
                if (ckChoose.Checked == true)
                {
                    Label lblId = (Label)((RepeaterItem)item).FindControl("lblId");
                    MuticheckboxId += lblId.Text + ",";
                }
            }
            foreach (var item in rptRAC.Items)
            {
                var ckChoose = (DevExpress.Web.ASPxCheckBox)((RepeaterItem)item).FindControl("ckchoose");
                if (ckChoose.Checked == true)
                {
                    Label lblId = (Label)((RepeaterItem)item).FindControl("lblId");
                    MuticheckboxId += lblId.Text + ",";
                }
            }
            foreach (var item in rptVC.Items)
            {
                var ckChoose = (DevExpress.Web.ASPxCheckBox)((RepeaterItem)item).FindControl("ckchoose");
                if (ckChoose.Checked == true)
                {
                    Label lblId = (Label)((RepeaterItem)item).FindControl("lblId");
                    MuticheckboxId += lblId.Text + ",";
                }
            }
            foreach (var item in rptRC.Items)
            {
                var ckChoose = (DevExpress.Web.ASPxCheckBox)((RepeaterItem)item).FindControl("ckchoose");
                if (ckChoose.Checked == true)
                {
                    Label lblId = (Label)((RepeaterItem)item).FindControl("lblId");
                    MuticheckboxId += lblId.Text + ",";
                }
            }
            foreach (var item in rptAP.Items)
            {
                var ckChoose = (DevExpress.Web.ASPxCheckBox)((RepeaterItem)item).FindControl("ckchoose");
                if (ckChoose.Checked == true)
                {
                    Label lblId = (Label)((RepeaterItem)item).FindControl("lblId");
                    MuticheckboxId += lblId.Text + ",";
                }
            }
            if (e.Parameter == "IsExport")
            {
                // The export update gets the list without its trailing comma, while DeleteMultiId
                // below receives it with the comma.
                new ImageDisplayBL().isExportUpdate(MuticheckboxId.Trim().TrimEnd(','), shopId, rpDate);
                BindIamgeSilde(Convert.ToInt32(shopId), Convert.ToString(rpDate));
            }
            else if (e.Parameter == "Delete")
            {
                var listId = MuticheckboxId.Trim().TrimEnd(',').Split(',');
                // The cached items are flagged before rebinding so deleted images disappear
                // without a new query. The flags persist because LstImage returns the view-state
                // list itself.
                LstImage.Where(w => listId.Contains(Convert.ToString(w.Id)) == true).ToList().ForEach(r => r.Deleted = true);
                new ImageDisplayBL().DeleteMultiId(MuticheckboxId);
                rptREF.DataSource = bindImge("REF");
                rptREF.DataBind();
                rptWM.DataSource = bindImge("WM");
                rptWM.DataBind();
                rptRAC.DataSource = bindImge("RAC");
                rptRAC.DataBind();
                rptVC.DataSource = bindImge("VC");
                rptVC.DataBind();
                rptAP.DataSource = bindImge("AP");
                rptAP.DataBind();
                rptRC.DataSource = bindImge("RC");
                rptRC.DataBind();
            }

        }
    }
}
