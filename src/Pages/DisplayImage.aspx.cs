/*
 * Backs a page that lists display-image reports in a DevExpress grid and turns them into
 * PowerPoint decks. Filter controls feed ObjectDataSource select parameters. The filter callback
 * sets Session["needBind"], and both gvSale_Load and btnDownload_Click check that flag, so a
 * search must come before a download. Two export paths use the Open XML SDK to clone template
 * slides, fill their tables, text placeholders and pictures, and then delete the templates. ToPptx
 * works on the file from GetFilePttx, while btnDownload_Click copies displayTemplate.pptx into
 * Pages/Uploads and links the result through hpExport. Cascading combo boxes rebind their lists
 * through small callbacks.
 */
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using WebApplication.Code;
using System.IO;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;
using DocumentFormat.OpenXml.Drawing;
using System.Drawing;
using System.Globalization;
using System.ComponentModel;

namespace WebApplication.Pages
{
    public partial class DisplayImageControl : Permission
    {
        /// <summary>
        /// On first load only, this scopes the outlet, employee and leader lists to the logged-in
        /// user and presets the date range to the current calendar month. Postbacks keep whatever
        /// the user entered.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // obsgetOutlet is keyed by the employee, while odsEmployee and odsLeader are keyed
                // by the account. The callbacks further down set the other parameters of these
                // sources.
                obsgetOutlet.SelectParameters["EmployeeId"].DefaultValue = userInfo.EmployeeId.ToString();
                odsEmployee.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
                odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                // Month end is the first day plus one month minus one day. For example, on
                // 2017-03-15 the range becomes 2017-03-01 to 2017-03-31, and in February 2016 the
                // end is the 29th.
                DateTime now = DateTime.Now;
                DateTime firstDay = new DateTime(now.Year, now.Month, 1);
                fFromDate.Text = firstDay.ToString(m_Dateformat);
                fToDate.Text = firstDay.AddMonths(1).AddDays(-1).ToString(m_Dateformat);
            }
        }

        /// <summary>
        /// Copies the filter controls into odsSale's select parameters and rebinds the grid. An
        /// empty box leaves its parameter null. Dates are only checked for parseability, and the
        /// typed text, not the parsed DateTime, is what gets passed on.
        /// </summary>
        private void filtering()
        {
            string Region = null;
            string CityId = null;
            string FromDate = null;
            string ToDate = null;
            string Product = null;
            string Account = null;
            string ParentId = null;
            string EmployeeId = null;
            string OutletId = null;
            string BlockStatus = null;
            DateTime outDate;
            DateTime outendDate;

            //Form Date
            if (!string.IsNullOrEmpty(fFromDate.Text))
            {
                FromDate = fFromDate.Text;
                // On an unparseable date, this sets the alert and returns before any parameter is
                // touched, so the grid keeps its previous result.
                if (!DateTime.TryParse(FromDate, out outDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
            }
            //To Date
            if (!string.IsNullOrEmpty(fToDate.Text))
            {
                ToDate = fToDate.Text;
                if (!DateTime.TryParse(ToDate, out outendDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
            }
            //Account
            if (cbAccount.Value != null)
            {
                // Combo values are passed as strings here. btnDownload_Click converts the same
                // Account, Outlet, Leader and Employee values to int instead.
                Account = cbAccount.Value.ToString();
            }
            //Region
            if (cbRegion.Value != null)
            {
                Region = cbRegion.Value.ToString();
            }
            //City
            if (cbCity.Value != null)
            {
                CityId = cbCity.Value.ToString();
            }
            //Outlet
            if (cbOutlet.Value != null)
            {
                OutletId = cbOutlet.Value.ToString();
            }
            //Leader
            if (cbLearder.Value != null)
            {
                ParentId = cbLearder.Value.ToString();
            }
            //Employee
            if (cbEmployee.Value != null)
            {
                EmployeeId = cbEmployee.Value.ToString();
            }
            //product
            if (cbProduct.Value != null)
            {
                Product = cbProduct.Value.ToString();
            }
            //Block Status
            if (userInfo.Position == "PC")
            {
                // Maps the user's position to a block-status code: PC gives 0, Sup gives 1, PM
                // gives 2 and Admin gives 3. Any other position leaves BlockStatus null.
                BlockStatus = "0";
            }
            else if (userInfo.Position == "Sup")
            {
                BlockStatus = "1";
            }
            else if (userInfo.Position == "PM")
            {
                BlockStatus = "2";
            }
            else if (userInfo.Position == "Admin")
            {
                BlockStatus = "3";
            }

            // Every parameter is reassigned on each call, so a filter cleared since the last
            // search goes back to null rather than keeping its old value. userName is always the
            // logged-in user.
            odsSale.SelectParameters["Region"].DefaultValue = Region;
            odsSale.SelectParameters["ObjectId"].DefaultValue = Account;
            odsSale.SelectParameters["ShopId"].DefaultValue = OutletId;
            odsSale.SelectParameters["city"].DefaultValue = CityId;
            odsSale.SelectParameters["FromDate"].DefaultValue = FromDate;
            odsSale.SelectParameters["ToDate"].DefaultValue = ToDate;
            odsSale.SelectParameters["ParentId"].DefaultValue = ParentId;
            odsSale.SelectParameters["EmployeeId"].DefaultValue = EmployeeId;
            odsSale.SelectParameters["product"].DefaultValue = Product;
            odsSale.SelectParameters["BlockStatus"].DefaultValue = BlockStatus;
            odsSale.SelectParameters["userName"].DefaultValue = userInfo.UserName;
            odsSale.DataBind();
            gvSale.DataBind();
        }

        /// <summary>
        /// Runs on every load of the grid, including its own callbacks. It clears the alert and,
        /// once a search has set Session["needBind"], reapplies the current filter controls and
        /// rebinds.
        /// </summary>
        protected void gvSale_Load(object sender, EventArgs e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
            // The flag lives in session state, so after one search it stays set for every later
            // request in the same session, including later visits to this page.
            if (Session["needBind"] != null && (bool)Session["needBind"])
            {
                filtering();
            }
        }

        /// <summary>
        /// The parameter "filter" runs a search. A parameter of the form "delImg;X" deletes through
        /// ImageDisplayBL.DeleteMultiId. Any other non-null parameter only rebinds the grid.
        /// Exceptions become the alert text instead of failing the callback.
        /// </summary>
        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            try
            {
                if (e.Parameter == "filter")
                {
                    // Hides the link of any earlier export when a new search starts.
                    hpExport.ClientVisible = false;
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                    Session["needBind"] = true;
                    filtering();
                }
                else if (e.Parameter != null)
                {
                    // For "delImg;X", X is passed unchanged to DeleteMultiId. Parts after the
                    // second are ignored, and a parameter without a semicolon has one part and
                    // deletes nothing.
                    string[] param = e.Parameter.ToString().Split(';');
                    if (param.Length >= 2)
                    {
                        string ids = param[1];
                        if (param[0] == "delImg")
                        {
                            new ImageDisplayBL().DeleteMultiId(ids);
                        }
                    }
                    // The grid is rebound after a delete, and for any other non-filter parameter,
                    // so it reflects the current data.
                    gvSale.DataBind();
                }
            }
            catch (Exception ex)
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
            }
        }

        /// <summary>
        /// Limits the leader box to employees at position "Sup" in the current user's account, with
        /// parentId set to the current user's EmployeeId.
        /// </summary>
        protected void cbLearder_Init(object sender, EventArgs e)
        {
            odsLeader.SelectParameters["pos"].DefaultValue = "Sup";
            odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
            odsLeader.SelectParameters["parentId"].DefaultValue = userInfo.EmployeeId.ToString();
            odsLeader.DataBind();
        }

        /// <summary>
        /// The parameter is the selected leader's id, or the literal text "null", which sets
        /// parentId to null. The list is then rebound to PC-position employees of the user's
        /// account.
        /// </summary>
        protected void cbEmployee_Callback(object sender, CallbackEventArgsBase e)
        {
            if (e.Parameter != null)
            {
                string parentId = null;
                if (e.Parameter.ToString() != "null")
                {
                    parentId = e.Parameter.ToString();
                }
                odsEmployee.SelectParameters["pos"].DefaultValue = "PC";
                odsEmployee.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
                odsEmployee.SelectParameters["parentId"].DefaultValue = parentId;
                odsEmployee.DataBind();
                cbEmployee.DataBind();
            }
        }

        /// <summary>
        /// Expects "region;middle;objectId", with the literal "null" standing for an empty part;
        /// the middle part is ignored. For example, "R1;null;12" gives region "R1" and objectId
        /// "12". Any other number of parts sends both as null.
        /// </summary>
        protected void cbOutlet_Callback(object sender, CallbackEventArgsBase e)
        {
            if (e.Parameter != null)
            {
                string region = null;
                string objectId = null;
                string[] param = e.Parameter.Split(';');
                if (param.Length == 3)
                {
                    region = param[0] != "null" ? param[0] : null;
                    objectId = param[2] != "null" ? param[2] : null;
                }
                obsgetOutlet.SelectParameters["region"].DefaultValue = region;
                obsgetOutlet.SelectParameters["objectId"].DefaultValue = objectId;
                obsgetOutlet.DataBind();
                cbOutlet.DataBind();
            }
        }

        /// <summary>
        /// Binds the calling combo to cities whose Region field equals the callback parameter. The
        /// sender must be an ASPxComboBox, or the cast yields null.
        /// </summary>
        protected void cbCity_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox cbo = sender as ASPxComboBox;
            odsCity.SelectParameters["fieldName"].DefaultValue = "Region";
            odsCity.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            odsCity.SelectParameters["fieldDisplay"].DefaultValue = "City";
            cbo.DataBind();
        }

        #region SlidePart
        /// <summary>
        /// Describes one four-picture slide built by btnDownload_Click. img1 and img3 hold
        /// last-month pictures, and img2 and img4 hold the searched period's pictures at the same
        /// list positions. Product and Model come from the current picture.
        /// </summary>
        private class imgQuariza
        {
            public string Account { get; set; }
            public string ShopName { get; set; }
            public string ReportDate { get; set; }
            public string EmployeeName { get; set; }
            public string Product { get; set; }
            public string Model { get; set; }

            public Byte[] img1 { get; set; }
            public Byte[] img2 { get; set; }
            public Byte[] img3 { get; set; }
            public Byte[] img4 { get; set; }
        }
        /// <summary>
        /// Holds everything btnDownload_Click needs for one report row: the shop text, the outlet
        /// picture or a placeholder, that shop's rows of both stock-display summaries, and its list
        /// of picture slides.
        /// </summary>
        private class DisplayResult
        {
            public string Account { get; set; }
            public string ShopName { get; set; }
            public string ReportDate { get; set; }
            public string EmployeeName { get; set; }
            public Byte[] Pic { get; set; }
            public List<imgQuariza> imgQuariza { get; set; }
            public System.Data.DataTable dtDisplay { get; set; }
            public System.Data.DataTable dtnewDisplay { get; set; }

        }
        /// <summary>
        /// Takes the tableIndex-th GraphicFrame in the slide's shape tree, counting every graphic
        /// frame in document order, and returns the table inside it. The result is null if that
        /// frame holds no table, and ElementAt throws when there are fewer frames. Callers rely on
        /// a fixed frame order in the template slides.
        /// </summary>
        public DocumentFormat.OpenXml.Drawing.Table GetTable(SlidePart slidePart, int tableIndex)
        {
            return slidePart.Slide
                    .Descendants<CommonSlideData>().FirstOrDefault()
                    .Descendants<ShapeTree>().FirstOrDefault()
                    .Descendants<DocumentFormat.OpenXml.Presentation.GraphicFrame>().ElementAt(tableIndex)
                    .Descendants<Graphic>().FirstOrDefault()
                    .Descendants<GraphicData>().FirstOrDefault()
                    .Descendants<DocumentFormat.OpenXml.Drawing.Table>().FirstOrDefault();
        }
        /// <summary>
        /// Replaces only text runs whose whole text equals the placeholder. A placeholder split
        /// over several runs, or sharing a run with other text, is not found. Every matching run on
        /// the slide is replaced.
        /// </summary>
        void SwapPlaceholderText(SlidePart slidePart, string placeholder, string value)
        {
            var texts = slidePart.Slide.Descendants<DocumentFormat.OpenXml.Drawing.Text>().Where(t => t.Text.Equals(placeholder)).ToList();

            foreach (var txt in texts)
            {
                txt.Text = value;
            }
        }
        /// <summary>
        /// Writes into the first text of the first run of the first paragraph of the cell at the
        /// zero-based row and column. The target cell must already hold a run. Only the text
        /// changes, so that run's formatting is kept.
        /// </summary>
        public void SetContent(DocumentFormat.OpenXml.Drawing.Table table, int row, int column, string value)
        {

            var t = table.Descendants<TableRow>().ElementAt(row).Descendants<TableCell>().ElementAt(column).Descendants<DocumentFormat.OpenXml.Drawing.TextBody>().FirstOrDefault().Descendants<DocumentFormat.OpenXml.Drawing.Paragraph>().FirstOrDefault().Descendants<Run>().FirstOrDefault().Descendants<DocumentFormat.OpenXml.Drawing.Text>().FirstOrDefault();

            t.Text = value;
        }
        /// <summary>
        /// Copies the template slide's XML into a new part with relationship id "newSlide"+pos, so
        /// pos must not repeat within one presentation, and links the new part to the template's
        /// layout. Other relationships of the template are not copied; callers add new image parts
        /// and repoint the pictures through SwapPhoto.
        /// </summary>
        SlidePart CloneSlidePart(PresentationPart presentationPart, SlidePart slideTemplate, int pos)
        {
            SlidePart slidePart = presentationPart.AddNewPart<SlidePart>("newSlide" + pos);
            using (Stream stream = slideTemplate.GetStream(FileMode.Open))
                slidePart.FeedData(stream);
            slidePart.AddPart(slideTemplate.SlideLayoutPart);

            SlideIdList slideIdList = presentationPart.Presentation.SlideIdList;

            // Finds the highest slide id and the slide that holds it. The new id is that value
            // plus one, and the new entry goes right after that slide. For example, ids 256, 257
            // and 260 give 261, placed after 260. As a result, clones follow one another in
            // creation order.
            uint maxSlideId = 1;
            SlideId prevSlideId = null;

            foreach (SlideId slideId in slideIdList.ChildElements)
            {
                if (slideId.Id > maxSlideId)
                {
                    maxSlideId = slideId.Id;
                    prevSlideId = slideId;
                }
            }

            maxSlideId++;

            // The new entry refers to the cloned part through the relationship id just created for
            // it, which is what places the part in the slide order.
            SlideId generatedId = slideIdList.InsertAfter(new SlideId(), prevSlideId);
            generatedId.Id = maxSlideId;
            generatedId.RelationshipId = presentationPart.GetIdOfPart(slidePart);
            return slidePart;
        }

        /// <summary>
        /// Adds the bytes as a PNG image part under relationship id "rIdImg"+(2+count) and records
        /// that id in lstImgId. The order of that list later decides which picture each id fills.
        /// When bytes is null, the file at tempImage is read instead. For example, count 1 gives
        /// "rIdImg3". Ids only need to be unique within the one slide part.
        /// </summary>
        private void AddImags(string tempImage, SlidePart newSlide, List<String> lstImgId, Byte[] bytes, int? count)
        {
            // count must have a value; casting a null int? throws InvalidOperationException.
            int idImage = 2 + (int)count;

            string rIdImg = "rIdImg" + idImage;
            lstImgId.Add(rIdImg);
            MemoryStream ms;
            if (null == bytes)
            {
                bytes = File.ReadAllBytes(tempImage);
            }
            ImagePart imgPictA = newSlide.AddImagePart(ImagePartType.Png, rIdImg);
            ms = new MemoryStream(bytes);
            imgPictA.FeedData(ms);
        }

        /// <summary>
        /// Points the n-th picture (Blip) on the slide, in document order, at the n-th id in imgId.
        /// Pictures beyond the list keep their template reference, and surplus ids are ignored. The
        /// slide is saved so the change reaches the part.
        /// </summary>
        private void SwapPhoto(SlidePart slidePart, List<string> imgId/* image relationship */)
        {
            List<Blip> blip = slidePart.Slide.Descendants<Blip>().ToList();
            int i = 0;
            foreach (var imgTemplate in blip)
            {
                if (i < imgId.Count)
                {
                    imgTemplate.Embed = imgId[i];
                    i++;
                }
            }
            slidePart.Slide.Save();
        }
        /// <summary>
        /// Takes a template slide's SlideId out of the presentation's slide list and deletes its
        /// slide part. The SlideId and the part passed in must belong to the same template slide.
        /// </summary>
        private void DeleteTemplateSlide(PresentationPart presentationPart, SlidePart slideTemplate, SlideId sldid)
        {
            //Remove SlideId from SlideList
            SlideIdList slideIdList = presentationPart.Presentation.SlideIdList;
            foreach (SlideId _sldId in slideIdList.ChildElements)
            {
                if (_sldId.RelationshipId.Value.Equals(sldid))
                {
                    slideIdList.RemoveChild(_sldId);
                }
            }
            //Delete SlideId
            slideIdList.RemoveChild(sldid);
            //Delete SlidePart
            presentationPart.DeletePart(slideTemplate);
        }

        /// <summary>
        /// Appends a row at the end of the table with the first row's height and as many cells as
        /// the first row has. value[i] fills cell i in a 12-point run, since FontSize is in
        /// hundredths of a point. For example, a 5-column table given 3 values gets 3 filled cells
        /// and 2 empty ones, and values beyond the cell count are dropped.
        /// </summary>
        public void AddRow(DocumentFormat.OpenXml.Drawing.Table table, string[] value)
        {
            TableRow tr1 = new TableRow() { Height = table.Descendants<TableRow>().FirstOrDefault().Height };

            int count = table.Descendants<TableRow>().FirstOrDefault().Descendants<TableCell>().Count();
            TableCell tc = null;
            DocumentFormat.OpenXml.Drawing.TextBody textBody = null;
            DocumentFormat.OpenXml.Drawing.Paragraph p = null;
            DocumentFormat.OpenXml.Drawing.Run r = null;
            DocumentFormat.OpenXml.Drawing.Text txt = null;

            // New property objects are created on each pass because an Open XML element can belong
            // to only one parent.
            for (int i = 0; i < count; i++)
            {
                DocumentFormat.OpenXml.Drawing.BodyProperties bodyProperties1 = new DocumentFormat.OpenXml.Drawing.BodyProperties();
                DocumentFormat.OpenXml.Drawing.ListStyle listStyle1 = new DocumentFormat.OpenXml.Drawing.ListStyle();
                DocumentFormat.OpenXml.Drawing.EndParagraphRunProperties endParagraphRunProperties = new DocumentFormat.OpenXml.Drawing.EndParagraphRunProperties() { Language = "en-US", Dirty = false };
                TableCellProperties tcp1 = new TableCellProperties();
                DocumentFormat.OpenXml.Drawing.RunProperties rp = new DocumentFormat.OpenXml.Drawing.RunProperties() { Language = "en-US", Dirty = false, FontSize = 1200 };

                tc = new TableCell();
                textBody = new DocumentFormat.OpenXml.Drawing.TextBody();
                p = new DocumentFormat.OpenXml.Drawing.Paragraph();
                if (i <= value.Length - 1)
                {
                    r = new DocumentFormat.OpenXml.Drawing.Run();
                    txt = new DocumentFormat.OpenXml.Drawing.Text();
                    txt.Text = value[i];
                    r.Append(rp);
                    r.Append(txt);
                    p.Append(r);
                }

                p.Append(endParagraphRunProperties);
                textBody.Append(bodyProperties1);
                textBody.Append(listStyle1);
                textBody.Append(p);
                tc.Append(textBody);
                tc.Append(tcp1);

                tr1.Append(tc);
            }

            table.Append(tr1);
        }

        /// <summary>
        /// Fills the stock table in place. Header cells (0,2) and (0,3) get the two month labels.
        /// Then each report gets one row from row 1 onward, with product, range, last, current and
        /// their difference. Remaining rows up to 24 are blanked, so the table needs at least 25
        /// rows. For example, 3 reports fill rows 1–3 and blank rows 4–24.
        /// </summary>
        private void WriteDisplay(DocumentFormat.OpenXml.Drawing.Table table, List<StockDisplayReport> List, string lastMonth, string currentmonth)
        {
            int i = 1;
            SetContent(table, 0, 2, lastMonth);
            SetContent(table, 0, 3, currentmonth);
            foreach (StockDisplayReport _StockDisplay in List)
            {
                SetContent(table, i, 0, _StockDisplay.Product);
                SetContent(table, i, 1, _StockDisplay.Range);
                SetContent(table, i, 2, this.ToString(_StockDisplay.LastDisplay));
                SetContent(table, i, 3, this.ToString(_StockDisplay.CurrentDisplay));
                // The gap column is current minus last, for example 7 current and 4 last give 3.
                SetContent(table, i, 4, this.ToString(_StockDisplay.CurrentDisplay - _StockDisplay.LastDisplay));
                i++;
            }
            if (i < 24)
            {

                for (; i <= 24; i++)
                {
                    SetContent(table, i, 0, "");
                    SetContent(table, i, 1, "");
                    SetContent(table, i, 2, "");
                    SetContent(table, i, 3, "");
                    SetContent(table, i, 4, "");
                }
            }
        }

        /// <summary>
        /// Does the same for the new-display table, but with at most five reports. Range, last and
        /// current fill rows from 1, and unused rows up to 5 are blanked. For example, 2 reports
        /// fill rows 1–2 and clear rows 3–5.
        /// </summary>
        private void WriteNewDisplay(DocumentFormat.OpenXml.Drawing.Table table, List<StockDisplayReport> List, string lastMonth, string currentmonth)
        {
            int i = 1;

            // Skip(0) leaves the list unchanged, and Take(5) caps it to the five data rows this
            // method writes.
            List = List.Skip(0).Take(5).ToList();

            SetContent(table, 0, 1, lastMonth);
            SetContent(table, 0, 2, currentmonth);
            foreach (StockDisplayReport _StockDisplay in List)
            {
                SetContent(table, i, 0, _StockDisplay.Range);
                SetContent(table, i, 1, this.ToString(_StockDisplay.LastDisplay));
                SetContent(table, i, 2, this.ToString(_StockDisplay.CurrentDisplay));
                i++;
            }
            if (i < 6)
            {

                for (; i <= 5; i++)
                {
                    SetContent(table, i, 0, "");
                    SetContent(table, i, 1, "");
                    SetContent(table, i, 2, "");
                }
            }
        }
        /// <summary>
        /// Writes the shop name and report date into columns 1 and 2 from row 1 onward. Column 0
        /// and any rows past the list keep their template text. ReportDate must have a value.
        /// </summary>
        private void WriteTabledata(DocumentFormat.OpenXml.Drawing.Table table, List<ImageDisplay> List)
        {
            int i = 1;
            foreach (ImageDisplay _displayimg in List)
            {
                SetContent(table, i, 1, _displayimg.ShopName);
                // The date format is fixed as dd/MM/yyyy, independent of m_Dateformat.
                SetContent(table, i, 2, _displayimg.ReportDate.Value.ToString("dd/MM/yyyy"));
                i++;
            }
        }

        /// <summary>
        /// Builds a monthly shop deck in the file from GetFilePttx, for the current month and user
        /// only, without the page's filters. The first four slides must be, in order, the title,
        /// the shop-list table, the shop detail and the picture slide. The last three are templates
        /// that are cloned and then deleted. Returns the file name on success or the exception
        /// message on failure.
        /// </summary>
        protected string ToPptx()
        {
            string returnFilePath = GetFilePttx("ShopChecking.pptx");
            try
            {

                // The fallback picture is noimage.png under Content/Images in the site root.
                string ImageDflt = Server.MapPath("~") + @"//Content//Images//noimage.png";
                DateTime currenDate = DateTime.Now;
                // STOCK DISPLAY REPORT
                string lastmonth = currenDate.AddMonths(-1).Month.ToString();
                string currentmonth = currenDate.Month.ToString();
                // số thứ tự bắt đầu xuất hiện power point
                int pos = 2;
                // pos only makes each clone's part id unique ("newSlide2", "newSlide3", ...);
                // CloneSlidePart decides the slide order.
                using (PresentationDocument ppDoc = PresentationDocument.Open(returnFilePath, true))
                {
                    // đổi tiêu đề của Power point 
                    PresentationPart presentationPart = ppDoc.PresentationPart;
                    // access to the first slide in the deck
                    SlideId slideId = presentationPart.Presentation.SlideIdList.GetFirstChild<SlideId>();
                    SlidePart slidePart1 = (SlidePart)presentationPart.GetPartById(slideId.RelationshipId);
                    // The title slide stays in the deck, and its "lbldate" text becomes the year
                    // and month, for example "2017-03".
                    SwapPlaceholderText(slidePart1, "lbldate", currenDate.ToString("yyyy-MM"));
                    SlideId table1Id = slideId.NextSibling<SlideId>();
                    SlidePart Table1 = (SlidePart)presentationPart.GetPartById(table1Id.RelationshipId);

                    SlideId tablenewDsiplay2Id = table1Id.NextSibling<SlideId>();
                    SlidePart newDsiplay2 = (SlidePart)presentationPart.GetPartById(tablenewDsiplay2Id.RelationshipId);

                    SlideId displayId = tablenewDsiplay2Id.NextSibling<SlideId>();
                    SlidePart displayPart = (SlidePart)presentationPart.GetPartById(displayId.RelationshipId);

                    List<string> imgId = null;// image relationship

                    #region SlideShop

                    // GET liste Shop
                    List<ImageDisplay> lstoutlet = GetListShoptable(currenDate.Year, currenDate.Month);

                    int numberDisplay = 24;
                    // This is ceiling division into pages of 24 shops. For example, 50 shops give
                    // 50/24 = 2 with remainder 2, so 3 pages, and the last page holds 2 shops. No
                    // shops means no list slides.
                    int pageNumber = (lstoutlet.Count % numberDisplay == 0) ? lstoutlet.Count / numberDisplay : lstoutlet.Count / numberDisplay + 1;
                    for (int i = 1; i <= pageNumber; i++)
                    {
                        // Page i covers the shops at list positions (i-1)*24 through i*24-1.
                        List<ImageDisplay> displaypage = lstoutlet.Skip((i - 1) * numberDisplay).Take(numberDisplay).ToList();

                        SlidePart imgSlide = CloneSlidePart(presentationPart, Table1, pos);

                        // get table in PPTX
                        DocumentFormat.OpenXml.Drawing.Table _table = this.GetTable(imgSlide, 0);

                        //table
                        this.WriteTabledata(_table, displaypage);
                        pos++;
                    }

                    // indexImg only feeds the image relationship id of each shop slide and keeps
                    // growing across shops. indexShop numbers the shops in the slide titles, as in
                    // "1.ShopName".
                    int indexImg = 1;
                    int indexShop = 1;

                    // The default picture is read once. It is reused for shops without a picture
                    // and to pad picture slides.
                    Byte[] byteImageDflt = System.IO.File.ReadAllBytes(ImageDflt);

                    OutletBL outletcontroller = new OutletBL();
                    ImageDisplayBL imgcontroller = new ImageDisplayBL();
                    StockDisplayReportBL stockDisplaycontroller = new StockDisplayReportBL();
                    foreach (var displayImg in lstoutlet)
                    {
                        imgId = new List<string>();
                        // The cast requires ShopId to have a value. The outlet record supplies the
                        // shop picture.
                        Outlet shop = outletcontroller.GetById((int)displayImg.ShopId);
                        SlidePart imgSlide = CloneSlidePart(presentationPart, newDsiplay2, pos);

                        this.SwapPlaceholderText(imgSlide, "lblShopName", string.Format("{0}.{1}", indexShop, displayImg.ShopName));

                        this.AddImags(ImageDflt, imgSlide, imgId, (shop.Pic == null) ? byteImageDflt : shop.Pic, indexImg);

                        indexImg++;
                        this.SwapPhoto(imgSlide, imgId);

                        // Get data STockDisplayReport
                        this.WriteDisplay(this.GetTable(imgSlide, 1), stockDisplaycontroller.getByShopId((int)displayImg.ShopId, currenDate.Year, currenDate.Month), lastmonth, currentmonth);
                        // Table 0 on this slide takes the new-display rows, while table 1, written
                        // just above, takes the stock rows. Both use this shop's data for the
                        // current year and month.
                        this.WriteNewDisplay(this.GetTable(imgSlide, 0), stockDisplaycontroller.getNewDisplayByShopId((int)displayImg.ShopId, currenDate.Year, currenDate.Month), lastmonth, currentmonth);

                        pos++;
                        // 4: ghep ảnh vào Power point

                        List<ImageDisplay> displayimgshop = imgcontroller.getGetImagepptx((int)displayImg.ShopId, displayImg.ReportDate.Value.ToString(m_Dateformat));
                        // Pictures go four to a slide. For example, 6 pictures give 2 slides, the
                        // second with 2 real pictures and 2 defaults. A shop with no pictures gets
                        // no picture slide.
                        int numberImgText = 4;
                        int pageNumberImg = (displayimgshop.Count % numberImgText == 0) ? displayimgshop.Count / numberImgText : displayimgshop.Count / numberImgText + 1;
                        for (int i = 1; i <= pageNumberImg; i++)
                        {

                            // Restarting at 1 gives every picture slide the ids rIdImg3 through
                            // rIdImg6.
                            indexImg = 1;

                            imgId = new List<string>();

                            SlidePart imgSlide1 = CloneSlidePart(presentationPart, displayPart, pos);

                            this.SwapPlaceholderText(imgSlide1, "lblShopName", string.Format("{0}.{1}", indexShop, displayImg.ShopName));
                            this.SwapPlaceholderText(imgSlide1, "lastmonth", lastmonth);
                            this.SwapPlaceholderText(imgSlide1, "currentmonth", currentmonth);

                            List<ImageDisplay> displayimg = displayimgshop.Skip((i - 1) * numberImgText).Take(numberImgText).ToList();
                            foreach (var item in displayimg)
                            {
                                // BinaryImg is passed as is; when it is null, AddImags reads the
                                // file at ImageDflt instead.
                                AddImags(ImageDflt, imgSlide1, imgId, item.BinaryImg, indexImg);
                                indexImg++;
                            }
                            // Pads the slide to exactly four pictures with the default image, so
                            // all four ids exist before SwapPhoto runs.
                            while ((imgId.Count - numberImgText) < 0)
                            {
                                AddImags(ImageDflt, imgSlide1, imgId, byteImageDflt, indexImg);
                                indexImg++;
                            }
                            ///add img to slide
                            this.SwapPhoto(imgSlide1, imgId);
                            pos++;
                        }
                        // These increments after a shop's slides only skip numbers and do not
                        // change the slide order.
                        indexImg++;

                        pos++;
                        indexShop++;
                    }
                    #endregion
                    // xoa slide duoc chon 

                    this.DeleteTemplateSlide(presentationPart, Table1, table1Id);
                    // The three templates are deleted only after all cloning, because every clone
                    // is copied from them. The title slide is kept.
                    this.DeleteTemplateSlide(presentationPart, newDsiplay2, tablenewDsiplay2Id);
                    this.DeleteTemplateSlide(presentationPart, displayPart, displayId);

                }
            }
            catch (Exception ex)
            {
                // The error text is returned in place of a file name, and
                // ExportASPxCallbackPanel_Callback puts whatever comes back into the link URL.
                return ex.Message;
            }


            return System.IO.Path.GetFileName(returnFilePath);
        }

        /// <summary>
        /// Fetches the shops for the given year and month for the current user, with every other
        /// filter null and the fixed argument 1. ToPptx builds both its list slides and its
        /// per-shop slides in this list's order.
        /// </summary>
        private List<ImageDisplay> GetListShoptable(int Year, int Month)
        {
            ImageDisplayBL controller = new ImageDisplayBL();
            List<ImageDisplay> list = controller.getImageExport(null, null, null, null, null, null, Year, Month, null, null, null, null, 1, userInfo.UserName);
            return list;
        }

        /// <summary>
        /// Builds the deck and points hpExport at Uploads/{EmployeeId}/{returned name}. The link is
        /// shown whatever ToPptx returned.
        /// </summary>
        protected void ExportASPxCallbackPanel_Callback(object sender, CallbackEventArgsBase e)
        {
            hpExport.NavigateUrl = string.Format(@"../Uploads/{0}/{1}", userInfo.EmployeeId, ToPptx());
            hpExport.ForeColor = Color.MidnightBlue;
            hpExport.Text = "Save As";
            hpExport.ClientVisible = true;

        }
        #endregion

        /// <summary>
        /// Exports the searched report rows to a new deck copied from displayTemplate.pptx. Each
        /// row gets a detail slide with the outlet picture and two summary tables, then picture
        /// slides that compare last month with the searched period, two positions at a time. It
        /// reads the same filter controls as filtering(), but passes numeric ids as int.
        /// </summary>
        protected void btnDownload_Click(object sender, EventArgs e)
        {
            try
            {
                string Region = null;
                string CityId = null;
                string FromDate = null;
                string ToDate = null;
                string Product = null;
                int? Account = null;
                int? ParentId = null;
                int? OutletId = null;
                int? EmployeeId = null;
                int? BlockStatus = null;
                DateTime outDate;
                DateTime outendDate;

                //Form Date
                if (!string.IsNullOrEmpty(fFromDate.Text))
                {
                    FromDate = fFromDate.Text;
                    if (!DateTime.TryParse(FromDate, out outDate))
                    {
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                        return;
                    }
                }
                //To Date
                if (!string.IsNullOrEmpty(fToDate.Text))
                {
                    ToDate = fToDate.Text;

                    if (!DateTime.TryParse(ToDate, out outendDate))
                    {
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                        return;
                    }
                }
                //Account
                if (cbAccount.Value != null)
                {
                    // Convert.ToInt32 throws on a value that is not numeric, and that ends up in
                    // the catch at the bottom.
                    Account = Convert.ToInt32(cbAccount.Value);
                }
                //Region
                if (cbRegion.Value != null)
                {
                    Region = cbRegion.Value.ToString();
                }
                //City
                if (cbCity.Value != null)
                {
                    CityId = cbCity.Value.ToString();
                }
                //Outlet
                if (cbOutlet.Value != null)
                {
                    OutletId = Convert.ToInt32(cbOutlet.Value);
                }
                //Leader
                if (cbLearder.Value != null)
                {
                    ParentId = Convert.ToInt32(cbLearder.Value);
                }
                //Employee
                if (cbEmployee.Value != null)
                {
                    EmployeeId = Convert.ToInt32(cbEmployee.Value);
                }
                //product
                if (cbProduct.Value != null)
                {
                    Product = cbProduct.Value.ToString();
                }
                //Block Status
                if (userInfo.Position == "PC")
                {
                    BlockStatus = 0;
                }
                else if (userInfo.Position == "Sup")
                {
                    BlockStatus = 1;
                }
                else if (userInfo.Position == "PM")
                {
                    BlockStatus = 2;
                }
                else if (userInfo.Position == "Admin")
                {
                    BlockStatus = 3;
                }

                // Runs only after a search has set the session flag; otherwise the user is asked
                // to search first.
                if (Session["needBind"] != null && (bool)Session["needBind"])
                {
                    // The master rows come from odsSale.Select(), so they use the select
                    // parameters last written by filtering().
                    List<ImageDisplay> lstMaster = odsSale.Select().Cast<ImageDisplay>().ToList();
                    if (lstMaster != null && lstMaster.Count > 0)
                    {
                        // The comparison period is the whole month before From date, or before
                        // today when From date is empty. For example, From 2017-03-15 gives
                        // 2017-02-01 to 2017-02-28.
                        DateTime datelastmonth = (FromDate == null ? DateTime.Now : Convert.ToDateTime(FromDate)).AddMonths(-1);
                        DateTime startDate = new DateTime(datelastmonth.Year, datelastmonth.Month, 1);
                        DateTime endDate = startDate.AddMonths(1).AddDays(-1);

                        // Outlets are loaded once without filters and looked up by ShopId for each
                        // row's picture.
                        List<Outlet> _outlets = new OutletBL().getOutletWithReference(null, null, null, null, null, null);
                        // Two raw image lists use the same filters, one for the searched range and
                        // one for the month before.
                        List<ImageDisplay> dlisImgs = new ImageDisplayBL().dataRaw(null, Region, Account, OutletId, null, null, CityId, FromDate, ToDate, ParentId, EmployeeId, null, Product, BlockStatus, userInfo.UserName, true);
                        List<ImageDisplay> dlisImgsLastMonth = new ImageDisplayBL().dataRaw(null, Region, Account, OutletId, null, null, CityId, startDate.ToString(m_Dateformat), endDate.ToString(m_Dateformat), ParentId, EmployeeId, null, Product, BlockStatus, userInfo.UserName, true);

                        // Stock and new-display summaries cover both periods at once and are later
                        // split per shop by the ShopId column, which Field<int> needs to be an int
                        // column.
                        DataTable dtDisplayTable = new StockDisplayReportBL().StockDisplaySummary(FromDate, ToDate, startDate.ToString(m_Dateformat), endDate.ToString(m_Dateformat));
                        DataTable dtDisplayNewTable = new StockDisplayReportBL().StockDisplaySummaryNewDisplay(FromDate, ToDate, startDate.ToString(m_Dateformat), endDate.ToString(m_Dateformat));

                        // These placeholder bytes stand in for a missing outlet picture and fill
                        // each empty picture slot.
                        Byte[] noimgDflt = System.IO.File.ReadAllBytes(System.Web.HttpContext.Current.Server.MapPath("/Content/Images/image_not_available.jpg"));

                        List<DisplayResult> mastersendPresent = new List<DisplayResult>();
                        for (int i = 0; i < lstMaster.Count; i++)
                        {
                            // Current pictures must match the row's shop code and report date and
                            // be marked for export. Last month's pictures only need the shop code,
                            // so all of that shop's exported pictures from the month count.
                            var childImgs = dlisImgs.Where(getImage => getImage.ShopCode == lstMaster[i].ShopCode && getImage.ReportDate == lstMaster[i].ReportDate && getImage.isExport == true).ToList();
                            var childImgsLastMonth = dlisImgsLastMonth.Where(getImage => getImage.ShopCode == lstMaster[i].ShopCode && getImage.isExport == true).ToList();

                            var childDisplay = dtDisplayTable.AsEnumerable().Where(d => d.Field<int>("ShopId") == lstMaster[i].ShopId).ToList();
                            var childNewDisplay = dtDisplayNewTable.AsEnumerable().Where(d => d.Field<int>("ShopId") == lstMaster[i].ShopId).ToList();
                            ///
                            DisplayResult master = new DisplayResult();

                            master.ShopName = lstMaster[i].ShopName;
                            // FirstOrDefault gives null both when no outlet matches and when its
                            // Pic is null, and either way the placeholder is used.
                            master.Pic = _outlets.Where(s => s.ShopId == lstMaster[i].ShopId).Select(s => s.Pic).FirstOrDefault();
                            if (master.Pic == null)
                            {
                                master.Pic = noimgDflt;
                            }
                            master.Account = lstMaster[i].Account;
                            // ReportDate is kept as text in m_Dateformat and parsed again with
                            // Convert.ToDateTime when slides are built, so that format must be
                            // readable in the current culture.
                            master.ReportDate = Convert.ToDateTime(lstMaster[i].ReportDate).ToString(m_Dateformat);
                            master.EmployeeName = lstMaster[i].EmployeeName;
                            // CopyToDataTable needs at least one row, so an empty match becomes an
                            // empty table instead.
                            master.dtDisplay = (childDisplay != null && childDisplay.Count > 0) ? childDisplay.CopyToDataTable() : new DataTable();
                            master.dtnewDisplay = (childNewDisplay != null && childNewDisplay.Count > 0) ? childNewDisplay.CopyToDataTable() : new DataTable();

                            List<imgQuariza> imgdetails = new List<imgQuariza>();
                            // Picture slides are built only when the row has current pictures; a
                            // shop with only last-month pictures gets none.
                            if (childImgs != null && childImgs.Count > 0)
                            {
                                // Slots are counted from the longer list and rounded up to an even
                                // number. For example, 3 current and 2 last-month pictures give
                                // max 3, rounded to 4, so j takes the values 0 and 2 and two
                                // slides are made.
                                int max = childImgs.Count > childImgsLastMonth.Count ? childImgs.Count : childImgsLastMonth.Count;
                                max = max % 2 != 0 ? (max + (2 - (max % 2))) : max;

                                ////////////////////////////////////////////////
                                for (int j = 0; j < max; j = j + 2)
                                {

                                    // Each slide pairs positions j and j+1 of both lists. An index
                                    // past the end throws ArgumentOutOfRangeException, and the
                                    // catches turn that into the default picture, or leave Product
                                    // and Model null.
                                    imgQuariza imgdetail = new imgQuariza();
                                    try
                                    {
                                        imgdetail.Product = childImgs[j].Product;
                                        imgdetail.Model = childImgs[j].Model;
                                    }
                                    catch
                                    { }

                                    try
                                    {
                                        imgdetail.img1 = childImgsLastMonth[j].BinaryImg;
                                    }
                                    catch
                                    {
                                        imgdetail.img1 = noimgDflt;
                                    }

                                    try
                                    {
                                        imgdetail.img2 = childImgs[j].BinaryImg;
                                    }
                                    catch
                                    {
                                        imgdetail.img2 = noimgDflt;
                                    }
                                    try
                                    {
                                        imgdetail.img3 = childImgsLastMonth[j + 1].BinaryImg;
                                    }
                                    catch
                                    {
                                        imgdetail.img3 = noimgDflt;
                                    }
                                    try
                                    {
                                        imgdetail.img4 = childImgs[j + 1].BinaryImg;
                                    }
                                    catch
                                    {
                                        imgdetail.img4 = noimgDflt;
                                    }
                                    imgdetails.Add(imgdetail);
                                }
                            }
                            master.imgQuariza = imgdetails;
                            mastersendPresent.Add(master);
                        }
                        if (mastersendPresent != null && mastersendPresent.Count > 0)
                        {
                            string noImageUrl = string.Format("{0}Content/Images/image_not_available.jpg", Server.MapPath("~"));
                            // The file name is EmployeeId_yyyyMMdd_millisecond.pptx, for example
                            // 15_20170315_482.pptx. The EmployeeId_ prefix is what the cleanup
                            // below matches on.
                            string file_Name = string.Format("{0}_{1}_{2}.pptx", userInfo.EmployeeId, DateTime.Now.ToString("yyyyMMdd"), DateTime.Now.Millisecond);
                            string rootFilePath = string.Format("{0}Pages/Uploads/{1}", Server.MapPath("~"), file_Name);
                            string templateFilePath = string.Format("{0}Content/template/displayTemplate.pptx", Server.MapPath("~"));

                            // The template is copied to the upload path, overwriting any file of
                            // the same name.
                            if (!WebApplication.Code.Presentation.FileInUse(templateFilePath))
                                File.Copy(templateFilePath, rootFilePath, true);
                            else
                                File.Copy(templateFilePath, rootFilePath, true);

                            using (PresentationDocument ppDoc = PresentationDocument.Open(rootFilePath, true))
                            {
                                PresentationPart presentationPart = ppDoc.PresentationPart;

                                // This id is title slide in template
                                SlidePart slidePart1 = (SlidePart)presentationPart.GetPartById("rId2");

                                // The template's parts rId2 to rId5 are taken as the title, table,
                                // shop-detail and picture slides. The title is cloned at pos 1 and
                                // the others start at pos 4, so all new part ids ("newSlide1",
                                // "newSlide4", ...) differ.
                                SlidePart Slide1 = WebApplication.Code.Presentation.CloneSlidePart(presentationPart, slidePart1, 1);


                                ///Title
                                WebApplication.Code.Presentation.SwapPlaceholderText(Slide1, "Title", string.Format("SHOP CHECKING REPORT - {0}", Region));
                                //Date
                                WebApplication.Code.Presentation.SwapPlaceholderText(Slide1, "Date", string.Format("Date Report: {0}", Convert.ToDateTime(FromDate).ToString("Y", System.Globalization.CultureInfo.CreateSpecificCulture("en"))));

                                // The title reads "SHOP CHECKING REPORT - " followed by the
                                // region, which is empty when none is chosen. The date line shows
                                // From date as an English month and year, for example "March
                                // 2017".
                                Slide1.Slide.Save();

                                SlidePart Table1 = (SlidePart)presentationPart.GetPartById("rId3");

                                SlidePart newDsiplay2 = (SlidePart)presentationPart.GetPartById("rId4");
                                SlidePart displayPart = (SlidePart)presentationPart.GetPartById("rId5");

                                ///postion of slide
                                int pos = 4;

                                //create slide
                                for (int i = 0; i < mastersendPresent.Count; i++)
                                {
                                    ///the list of image to add to pptxs
                                    List<string> imgId = new List<string>();

                                    // On the shop detail slide, the outlet picture is the only new
                                    // image, under rIdImg3; the shop name and both summary tables
                                    // follow.
                                    SlidePart imgSlide = WebApplication.Code.Presentation.CloneSlidePart(presentationPart, newDsiplay2, pos);
                                    // add Image
                                    WebApplication.Code.Presentation.AddImagPart(noImageUrl, imgSlide, imgId, mastersendPresent[i].Pic, 1);
                                    ///add img to slide
                                    WebApplication.Code.Presentation.SwapPhoto(imgSlide, imgId);
                                    //add shopname
                                    WebApplication.Code.Presentation.SwapPlaceholderText(imgSlide, "ShopTitle", string.Format(@"{0}", mastersendPresent[i].ShopName));

                                    //table
                                    System.Data.DataTable dtDisplay = mastersendPresent[i].dtDisplay;

                                    // Get data STockDisplayReport
                                    DocumentFormat.OpenXml.Drawing.Table table11 = this.GetTable(imgSlide, 1);
                                    // Header cells show short English month names for the month
                                    // before the report date and for the report date's own month.
                                    // For example, 2017-03-10 gives "Feb" and "Mar".
                                    this.SetContent(table11, 0, 2, Convert.ToDateTime(mastersendPresent[i].ReportDate).AddMonths(-1).ToString("MMM", System.Globalization.CultureInfo.CreateSpecificCulture("en")));
                                    this.SetContent(table11, 0, 3, Convert.ToDateTime(mastersendPresent[i].ReportDate).ToString("MMM", System.Globalization.CultureInfo.CreateSpecificCulture("en")));


                                    if (dtDisplay != null && dtDisplay.Rows.Count > 0)
                                    {
                                        foreach (DataRow drow in dtDisplay.Rows)
                                        {
                                            // Rows are appended after the template rows with
                                            // AddRow, so the table grows with the data rather than
                                            // being filled in place as WriteDisplay does. The data
                                            // table must have Product, Range, No.Last, No.Cur and
                                            // GAP columns.
                                            this.AddRow(table11, new string[] { Convert.ToString(drow["Product"]), Convert.ToString(drow["Range"]), Convert.ToString(drow["No.Last"]), Convert.ToString(drow["No.Cur"]), Convert.ToString(drow["GAP"]) });
                                        }
                                    }

                                    System.Data.DataTable dtNewDisplay = mastersendPresent[i].dtnewDisplay;

                                    //add newdisplay to slide
                                    DocumentFormat.OpenXml.Drawing.Table table121 = this.GetTable(imgSlide, 0);

                                    this.SetContent(table121, 0, 1, Convert.ToDateTime(mastersendPresent[i].ReportDate).AddMonths(-1).ToString("MMM", System.Globalization.CultureInfo.CreateSpecificCulture("en")));
                                    this.SetContent(table121, 0, 2, Convert.ToDateTime(mastersendPresent[i].ReportDate).ToString("MMM", System.Globalization.CultureInfo.CreateSpecificCulture("en")));

                                    if (dtNewDisplay != null && dtNewDisplay.Rows.Count > 0)
                                    {
                                        foreach (DataRow drow in dtNewDisplay.Rows)
                                        {
                                            // This table has only three columns: product, last and
                                            // current.
                                            this.AddRow(table121, new string[] { Convert.ToString(drow["Product"]), Convert.ToString(drow["No.Last"]), Convert.ToString(drow["No.Cur"]) });
                                        }
                                    }

                                    imgSlide.Slide.Save();

                                    pos++;

                                    // display images
                                    List<imgQuariza> imgQuariza = mastersendPresent[i].imgQuariza;
                                    if (imgQuariza != null && imgQuariza.Count > 0)
                                    {
                                        // Each imgQuariza gets one picture slide. Images are added
                                        // in the order img1 to img4, so SwapPhoto gives them to
                                        // the slide's first four pictures in document order.
                                        foreach (var item in imgQuariza)
                                        {
                                            //append image
                                            SlidePart imgDisplaySlide = WebApplication.Code.Presentation.CloneSlidePart(presentationPart, displayPart, pos);
                                            List<string> imgDisplayId = new List<string>();
                                            WebApplication.Code.Presentation.AddImagPart(noImageUrl, imgDisplaySlide, imgDisplayId, item.img1, 1);
                                            WebApplication.Code.Presentation.AddImagPart(noImageUrl, imgDisplaySlide, imgDisplayId, item.img2, 2);
                                            WebApplication.Code.Presentation.AddImagPart(noImageUrl, imgDisplaySlide, imgDisplayId, item.img3, 3);
                                            WebApplication.Code.Presentation.AddImagPart(noImageUrl, imgDisplaySlide, imgDisplayId, item.img4, 4);
                                            //add shopname

                                            WebApplication.Code.Presentation.SwapPlaceholderText(imgDisplaySlide, "ShopTitle", string.Format("{0} - Product: {1}", mastersendPresent[i].ShopName, item.Product));
                                            // Month2 is the report month and Month1 is the month
                                            // before, in the same short English form as the table
                                            // headers.
                                            WebApplication.Code.Presentation.SwapPlaceholderText(imgDisplaySlide, "Month2", string.Format("{0}", Convert.ToDateTime(mastersendPresent[i].ReportDate).ToString("MMM", System.Globalization.CultureInfo.CreateSpecificCulture("en"))));
                                            WebApplication.Code.Presentation.SwapPlaceholderText(imgDisplaySlide, "Month1", string.Format("{0}", Convert.ToDateTime(mastersendPresent[i].ReportDate).AddMonths(-1).ToString("MMM", System.Globalization.CultureInfo.CreateSpecificCulture("en"))));

                                            ///add img to slide
                                            WebApplication.Code.Presentation.SwapPhoto(imgDisplaySlide, imgDisplayId);
                                            imgDisplaySlide.Slide.Save();
                                            pos++;
                                        }
                                    }
                                }
                                ////////////////////////////////////////////////////////////
                                var slideId = presentationPart.Presentation.SlideIdList.GetFirstChild<SlideId>();
                                // The templates are found by position as the first four slide ids,
                                // which holds only while every clone sits after them in the slide
                                // list.
                                var actSlideId = slideId.NextSibling<SlideId>();
                                var newDspSlideId = actSlideId.NextSibling<SlideId>();
                                var DisplaySlideId = newDspSlideId.NextSibling<SlideId>();

                                // dele template
                                WebApplication.Code.Presentation.DeleteTemplateSlide(presentationPart, slidePart1, slideId);
                                WebApplication.Code.Presentation.DeleteTemplateSlide(presentationPart, Table1, actSlideId);
                                WebApplication.Code.Presentation.DeleteTemplateSlide(presentationPart, newDsiplay2, newDspSlideId);
                                WebApplication.Code.Presentation.DeleteTemplateSlide(presentationPart, displayPart, DisplaySlideId);

                                // save
                                presentationPart.Presentation.Save();

                                // The link is relative to this page's folder and points at the
                                // file just written.
                                hpExport.NavigateUrl = "../Pages/Uploads/" + file_Name;
                                hpExport.ForeColor = Color.MidnightBlue;
                                hpExport.Text = "Save As";
                                hpExport.ClientVisible = true;

                                // After a successful write, every other file in Pages/Uploads
                                // whose name starts with this employee's id and an underscore is
                                // deleted, so each employee keeps only the newest export. For
                                // example, for employee 15 the prefix "15_" leaves "150_..."
                                // alone.
                                FileInfo fi = new FileInfo(rootFilePath);
                                if (fi.Exists)
                                {
                                    string folderRoot = string.Format("{0}Pages/Uploads/", Server.MapPath("~"));
                                    if (Directory.Exists(folderRoot))
                                    {
                                        foreach (string filenName in Directory.GetFiles(folderRoot))
                                        {
                                            if (filenName != fi.FullName && System.IO.Path.GetFileName(filenName).StartsWith(userInfo.EmployeeId + "_"))
                                                File.Delete(filenName);
                                        }
                                    }
                                }
                                else
                                {
                                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "This file does not exist.";
                                    return;
                                }
                            }

                        }
                        else
                        {
                            ASPxCallbackPanel1.JSProperties["cpAlert"] = "Không có dữ liệu!";
                            return;
                        }
                    }
                    else
                    {
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Không có dữ liệu!";
                        return;
                    }
                }
                else
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Bạn phải [TÌm kiếm] trước khi Download file!";
                }
            }
            catch (Exception ex)
            {
                // The message is stored for the client, and then the exception is thrown again.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
                throw ex;
            }
        }

        /// <summary>
        /// Feeds the detail user control of an expanded grid row. The row key is read from the
        /// owning grid and split on '|' into shop id, report date and shop name, as in
        /// "12|2017-03-10|Shop A". BindData then loads the control.
        /// </summary>
        protected void DisplayImageDetail_Load(object sender, EventArgs e)
        {
            WebApplication.UserControls.DisplayImageDetail ctrDisplayImageDetail = sender as WebApplication.UserControls.DisplayImageDetail;
            DevExpress.Web.GridViewDetailRowTemplateContainer templateContainer = (DevExpress.Web.GridViewDetailRowTemplateContainer)ctrDisplayImageDetail.NamingContainer;
            DevExpress.Web.ASPxGridView detailGrid = templateContainer.Grid;
            var keyId = detailGrid.GetRowValues(templateContainer.VisibleIndex, detailGrid.KeyFieldName);

            if (keyId != null)
            {
                if (keyId.ToString().Split('|')[0] != null)
                    ctrDisplayImageDetail.shopId = Convert.ToInt32(keyId.ToString().Split('|')[0]);
                if (keyId.ToString().Split('|')[1] != null)
                    ctrDisplayImageDetail.rpDate = (keyId.ToString().Split('|')[1]);
                if (keyId.ToString().Split('|')[1] != null)
                    ctrDisplayImageDetail.ShopName = keyId.ToString().Split('|')[2];
                ctrDisplayImageDetail.BindData();
            }
        }

        /// <summary>
        /// Applies the same leader filter as cbLearder_Init, but rebinds the combo itself on each
        /// callback.
        /// </summary>
        protected void cbLearder_Callback(object sender, CallbackEventArgsBase e)
        {
            odsLeader.SelectParameters["pos"].DefaultValue = "Sup";
            odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
            odsLeader.SelectParameters["parentId"].DefaultValue = userInfo.EmployeeId.ToString();
            cbLearder.DataBind();
        }
    }
}
