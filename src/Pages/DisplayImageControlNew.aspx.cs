/*
 * Lets a user pick a month, shows a per-month summary grid and a shop grid with detail rows, and
 * exports shop-checking results to PowerPoint by cloning template slides. Page_Load seeds filter
 * keys in hdfKey and picks a default month, then calls filtering. filtering copies the chosen
 * month, year and those keys into the ObjectDataSource parameters and rebuilds the summary grid's
 * columns. Callbacks either refilter, which also sets a session flag so gvSale_Load refilters on
 * later loads, or delete images by id. btnDownload_Click and ToPptx each fill a template .pptx
 * with one slide set per shop, remove the template slides and link the file, with problems
 * reported through the cpAlert JS property.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using DevExpress.Web;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using LogicTier.Models;
using LogicTier.Controllers;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;
using DocumentFormat.OpenXml.Drawing;
using System.Globalization;
using WebApplication.other;
using WebApplication.Code;
using System.IO;
using DevExpress.Web.Data;
using WebApplication.UserControls;
using DevExpress.Data;
using Path = System.IO.Path;
using Color = System.Drawing.Color;
using TableRow = DocumentFormat.OpenXml.Drawing.TableRow;
using TableCell = DocumentFormat.OpenXml.Drawing.TableCell;
using TextBody = DocumentFormat.OpenXml.Drawing.TextBody;
using Text = DocumentFormat.OpenXml.Drawing.Text;
using GraphicFrame = DocumentFormat.OpenXml.Presentation.GraphicFrame;

namespace WebApplication.Pages
{
    public partial class DisplayImageControlNew : Permission
    {
        /// <summary>
        /// Runs its setup only on the first request. Later postbacks keep the hidden-field values
        /// and combo selections and work through the callbacks below.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Cleared so the first render carries no alert text.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                // One specific login name is mapped to a different name before it is stored. Every
                // later query that reads "userName" from hdfKey gets the mapped value.
                string sUserName = userInfo.UserName == "QUARIZA" ? "Draviria" : userInfo.UserName;


                // These keys must exist before filtering runs, because it calls ToString on
                // hdfKey.Get for each of them. Empty strings stand for "no filter chosen".
                hdfKey.Set("userName", sUserName);
                hdfKey.Set("gfk", "");
                hdfKey.Set("shopid", "");
                hdfKey.Set("account", "");

                //load data month + year
                odsTerm.DataBind();

                cbTerm.DataBind();

                // Preselects the first term returned. An empty list leaves cbTerm without a value.
                List<TermInfo> lstTerm = odsTerm.Select().Cast<TermInfo>().ToList();
                if (lstTerm != null && lstTerm.Count > 0)
                {
                    cbTerm.Value = lstTerm[0].IdSelected;
                }

                // Selects the month entry whose Month equals the current month. The loop does not
                // break, so if several entries share that month (different years), the last one
                // wins. If none matches, SelectedIndex is left as it was.
                List<TermInfo> lst = odsMonth.Select().Cast<TermInfo>().ToList();
                if (lst != null && lst.Count > 0)
                {
                    for (int i = 0; i < lst.Count; i++)
                    {
                        if (lst[i].Month == DateTime.Now.Month)
                        {
                            cbMonth.SelectedIndex = i;
                        }
                    }
                }

                filtering();
            }
        }

        /// <summary>
        /// Turns the current month selection and the hdfKey filter keys into query parameters, then
        /// rebuilds the summary grid. It uses cbMonth.SelectedIndex as an index into a fresh
        /// odsMonth.Select() result, so the combo items must be in the same order as that list.
        /// </summary>
        private void filtering()
        {
            // Stops with a client alert when no month is selected, leaving every data source
            // parameter unchanged.
            if (cbMonth.SelectedIndex <= -1)
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "Please select Month!.";
                return;
            }
            string strMonth = null;
            string Year = null;

            // FromDate, ToDate, Area and Product are never assigned below, so their parameters are
            // always reset to null.
            string FromDate = null;
            string ToDate = null;
            string Area = null;
            string Region = null;
            string Shop = null;
            string Product = null;
            string Objectid = null;

            int monthIndex = cbMonth.SelectedIndex;
            if (monthIndex > -1)
            {
                List<TermInfo> lst = odsMonth.Select().Cast<TermInfo>().ToList();
                if (lst != null && lst.Count > 0)
                {
                    // Month and Year are nullable; .Value throws InvalidOperationException if the
                    // chosen entry lacks either one.
                    strMonth = lst[monthIndex].Month.Value.ToString();
                    Year = lst[monthIndex].Year.Value.ToString();
                }
            }


            // The hidden-field keys map onto query filters: "gfk" to Region, "shopid" to Shop and
            // "account" to ObjectId.
            Region = hdfKey.Get("gfk").ToString();
            hdfKey.Set("Month", strMonth);
            Shop = hdfKey.Get("shopid").ToString();
            Objectid = hdfKey.Get("account").ToString();
            // Setting DefaultValue only changes what the next Select of odsShop and odsSale
            // receives; no query runs here.
            odsShop.SelectParameters["Year"].DefaultValue = Year;
            odsShop.SelectParameters["Month"].DefaultValue = strMonth;
            odsShop.SelectParameters["Region"].DefaultValue = Region;
            odsSale.SelectParameters["userName"].DefaultValue = hdfKey.Get("userName").ToString();
            odsSale.SelectParameters["Year"].DefaultValue = Year;
            odsSale.SelectParameters["Month"].DefaultValue = strMonth;
            odsSale.SelectParameters["FromDate"].DefaultValue = FromDate;
            odsSale.SelectParameters["ToDate"].DefaultValue = ToDate;
            odsSale.SelectParameters["Area"].DefaultValue = Area;
            odsSale.SelectParameters["Region"].DefaultValue = Region;
            odsSale.SelectParameters["ShopId"].DefaultValue = Shop;
            odsSale.SelectParameters["Product"].DefaultValue = Product;
            odsSale.SelectParameters["ObjectId"].DefaultValue = Objectid;


            ImageDisplayBL r = new ImageDisplayBL();
            // Convert.ToInt32 on a null string returns 0. If odsMonth returned nothing, getSummary
            // is therefore called with year 0 and month 0 rather than failing.
            var chart = r.getSummary(hdfKey.Get("userName").ToString(), Convert.ToInt32(Year), Convert.ToInt32(strMonth), Region);
            // With no rows, the grid keeps its previous columns and data untouched.
            if (chart != null && chart.Rows.Count > 0)
            {
                // Data source, columns and footer summaries are all cleared before rebinding, so
                // addSummary builds a fresh column set. Otherwise the columns would pile up on
                // each filter.
                grSummary.DataSource = null;
                grSummary.Columns.Clear();
                grSummary.TotalSummary.Clear();
                grSummary.DataSource = chart;
                grSummary.DataBind();
                addSummary(grSummary, chart);
            }
        }
        /// <summary>
        /// Builds one text column per DataTable column, in table order. Column 0 is frozen on the
        /// left and left-aligned. Every other column is centered and gets a footer Sum summary.
        /// </summary>
        public static void addSummary(ASPxGridView gr, DataTable dt)
        {
            try
            {
                gr.Settings.ShowFooter = true;


                // Widths are taken by column position, e.g. column 0 gets 120 and column 5 gets
                // 70. The array has nine entries, so a table with more than nine columns throws
                // IndexOutOfRangeException, which the catch rethrows.
                int[] wcol = { 120, 120, 120, 120, 120, 70, 70, 70, 70 };
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    GridViewDataTextColumn col = new GridViewDataTextColumn();
                    col.Width = wcol[i];
                    col.Caption = dt.Columns[i].ColumnName;
                    if (i < 1)
                    {
                        col.FixedStyle = GridViewColumnFixedStyle.Left;
                        col.CellStyle.HorizontalAlign = HorizontalAlign.Left;
                    }
                    else
                    {
                        col.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                    }
                    col.FieldName = dt.Columns[i].ColumnName;
                    col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                    col.HeaderStyle.VerticalAlign = VerticalAlign.Middle;
                    col.CellStyle.VerticalAlign = VerticalAlign.Middle;
                    col.CellStyle.Wrap = DefaultBoolean.True;
                    // Cell values are written without HTML encoding, so any markup in the data is
                    // rendered as markup.
                    col.PropertiesEdit.EncodeHtml = false;
                    col.Settings.AllowHeaderFilter = DefaultBoolean.True;
                    col.VisibleIndex = i;

                    // The first column holds row labels, so it gets no total. The other columns
                    // are summed and shown with "N0", e.g. 12345.6 shows as 12,346 with the
                    // culture's group separator.
                    if (i > 0)
                    {
                        ASPxSummaryItem item = new ASPxSummaryItem();
                        item.FieldName = dt.Columns[i].ColumnName;
                        item.ShowInColumn = dt.Columns[i].ColumnName;
                        item.SummaryType = DevExpress.Data.SummaryItemType.Sum;
                        item.DisplayFormat = "N0";
                        gr.TotalSummary.Add(item);
                    }
                    gr.Columns.Add(col);

                }
            }
            catch (Exception)
            {

                // A bare throw rethrows the original exception with its stack trace intact.
                throw;
            }
        }

        /// <summary>
        /// Once a filter callback has set Session["needBind"], every later load of gvSale reruns
        /// filtering, so the grid's data source parameters are rebuilt before it binds. Nothing in
        /// this class resets the flag.
        /// </summary>
        protected void gvSale_Load(object sender, EventArgs e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";

            if (Session["needBind"] != null && (bool)Session["needBind"])
            {

                filtering();
            }
        }
        /// <summary>
        /// Callback protocol: "filter" refilters. A parameter of the form "delImg;ids" deletes
        /// images. Any other non-null parameter only rebinds gvSale.
        /// </summary>
        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            try
            {
                if (e.Parameter == "filter")
                {
                    // The export link is hidden because a new filter makes any earlier export
                    // stale.
                    hpExport.ClientVisible = false;
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                    Session["needBind"] = true;
                    filtering();
                }
                else if (e.Parameter != null)
                {
                    // Example: "delImg;12" splits into ["delImg", "12"], and "12" is passed
                    // unchanged to DeleteMultiId. Segments after the second are ignored.
                    string[] arg = e.Parameter.ToString().Split(';');
                    if (arg.Length >= 2)
                    {
                        string ids = arg[1];
                        if (arg[0] == "delImg")
                        {
                            new ImageDisplayBL().DeleteMultiId(ids);
                        }
                    }
                    // Rebinds after a delete, and also after any unrecognised parameter, so the
                    // grid reflects current data.
                    gvSale.DataBind();
                }

            }
            catch (Exception ex)
            {
                // A failure becomes alert text instead of failing the callback.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
            }

        }
        /// <summary>
        /// Walks from the slide to the first shape tree and takes the tableIndex-th GraphicFrame in
        /// document order, then returns the first table inside it. The index counts every graphic
        /// frame, not just tables. ElementAt throws if the slide has fewer frames, and a frame
        /// without a table yields null.
        /// </summary>
        public DocumentFormat.OpenXml.Drawing.Table GetTable(SlidePart slidePart, int tableIndex)
        {
            return slidePart.Slide.Descendants<CommonSlideData>().FirstOrDefault().Descendants<ShapeTree>().FirstOrDefault().Descendants<GraphicFrame>().ElementAt(tableIndex).Descendants<Graphic>().FirstOrDefault().Descendants<GraphicData>().FirstOrDefault().Descendants<DocumentFormat.OpenXml.Drawing.Table>().FirstOrDefault();
        }
        /// <summary>
        /// Replaces every text run whose whole text equals the placeholder exactly. A placeholder
        /// split across runs, or surrounded by other text in the same run, is not matched.
        /// </summary>
        private void SwapPlaceholderText(SlidePart slidePart, string placeholder, string value)
        {
            var texts = slidePart.Slide.Descendants<DocumentFormat.OpenXml.Drawing.Text>().Where(t => t.Text.Equals(placeholder)).ToList();
            foreach (var txt in texts)
            {
                txt.Text = value;
            }
        }
        /// <summary>
        /// Writes into the first Text of the first Run of the first paragraph of the cell. The cell
        /// must already contain such a run; otherwise a FirstOrDefault yields null and the
        /// assignment throws NullReferenceException. Row 0 is the header row.
        /// </summary>
        public void SetContent(DocumentFormat.OpenXml.Drawing.Table table, int row, int column, string value)
        {
            table.Descendants<DocumentFormat.OpenXml.Drawing.TableRow>().ElementAt(row).Descendants<TableCell>().ElementAt(column).Descendants<TextBody>().FirstOrDefault().Descendants<Paragraph>().FirstOrDefault().Descendants<Run>().FirstOrDefault().Descendants<Text>().FirstOrDefault().Text = value;
        }
        /// <summary>
        /// Adds a new slide part with relationship id "newSlide" + pos, copies the template's slide
        /// XML into it and links the same layout. It then appends a SlideId after the entry with
        /// the highest Id. pos must be unique within the presentation because relationship ids must
        /// be unique.
        /// </summary>
        private SlidePart CloneSlidePart(PresentationPart presentationPart, SlidePart slideTemplate, int pos)
        {

            SlidePart slide = presentationPart.AddNewPart<SlidePart>("newSlide" + pos);
            using (Stream stream = slideTemplate.GetStream(FileMode.Open))
                slide.FeedData(stream);

            // Only the slide XML and the layout link are carried over; the template's other
            // relationships, such as images, are not recreated. That is why images are re-added
            // and rebound with AddImags and SwapPhoto.
            slide.AddPart(slideTemplate.SlideLayoutPart);
            SlideIdList slideIdList = presentationPart.Presentation.SlideIdList;

            uint maxSlideId = 1;
            SlideId prevSlideId = null;

            // Example: with slide ids 256 and 257, prevSlideId is the 257 entry and the new slide
            // gets Id 258, placed right after it.
            foreach (SlideId slideId in slideIdList.ChildElements)
            {
                if (slideId.Id > maxSlideId)
                {
                    maxSlideId = slideId.Id;
                    prevSlideId = slideId;
                }
            }

            maxSlideId++;
            SlideId newSlideId = slideIdList.InsertAfter(new SlideId(), prevSlideId);
            newSlideId.Id = maxSlideId;
            newSlideId.RelationshipId = presentationPart.GetIdOfPart(slide);
            return slide;
        }
        /// <summary>
        /// Adds a PNG image part with id "rIdImg" + (2 + count) and records that id in lstImgId for
        /// SwapPhoto. Example: count 1 gives "rIdImg3". count must be non-null and must differ
        /// between calls on the same slide, since duplicate relationship ids fail.
        /// </summary>
        private void AddImags(string tempImage, SlidePart newSlide, List<string> lstImgId, Byte[] bytes, int? count)
        {
            int index = 2 + count.Value;
            string rId = "rIdImg" + index;
            lstImgId.Add(rId);
            // Null bytes fall back to reading the file at tempImage.
            if (bytes == null)
            {
                bytes = File.ReadAllBytes(tempImage);
            }
            ImagePart _imagePart = newSlide.AddImagePart(ImagePartType.Png, rId);
            // The bytes are stored under the PNG content type whatever their actual format.
            _imagePart.FeedData(new MemoryStream(bytes));

        }

        /// <summary>
        /// Points each picture (Blip) in document order at the next collected image id. With 3 ids
        /// and 4 blips, the 4th keeps the template's reference; surplus ids are left unused. The
        /// slide is then saved.
        /// </summary>
        private void SwapPhoto(SlidePart slidePart, List<string> imgId)
        {
            var blips = slidePart.Slide.Descendants<Blip>().ToList();
            int index = 0;
            foreach (var blip in blips)
            {
                if (index < imgId.Count)
                {
                    blip.Embed = imgId[index];
                    index++;
                }
            }
            slidePart.Slide.Save();
        }
        /// <summary>
        /// Removes the template's entry from the slide list and deletes its slide part. Cloned
        /// slides link the layout directly rather than the template, so they survive the deletion.
        /// </summary>
        private void DeleteTemplateSlide(PresentationPart presentationPart, SlidePart slideTemplate, SlideId sldid)
        {
            SlideIdList slideIdList = presentationPart.Presentation.SlideIdList;
            foreach (SlideId child in slideIdList.ChildElements)
            {
                if (child.RelationshipId.Value.Equals(sldid))
                {
                    slideIdList.RemoveChild(child);
                }
            }

            slideIdList.RemoveChild(sldid);
            presentationPart.DeletePart(slideTemplate);
        }

        /// <summary>
        /// Appends a row modelled on the table's first row: same height and same number of cells.
        /// Extra values beyond the cell count are ignored. Cells past the end of value get only an
        /// end-of-paragraph mark, so they are empty.
        /// </summary>
        public void AddRow(DocumentFormat.OpenXml.Drawing.Table table, string[] value)
        {
            TableRow tr = new TableRow();
            tr.Height = table.Descendants<TableRow>().FirstOrDefault().Height;
            int TotalCell = table.Descendants<TableRow>().FirstOrDefault().Descendants<TableCell>().Count();

            TableCell tc = null;
            TextBody tb = null;
            Paragraph p = null;
            Run r = null;
            Text t = null;
            for (int i = 0; i < TotalCell; i++)
            {
                // New property objects are created for every cell because an Open XML element can
                // have only one parent; appending an already-parented element throws
                // InvalidOperationException.
                BodyProperties bodyPr = new BodyProperties();
                ListStyle listStyle = new ListStyle();

                EndParagraphRunProperties endParaRPr = new EndParagraphRunProperties() { Language = "en-US", Dirty = false };
                TableCellProperties tableCellProperties = new TableCellProperties();
                // FontSize is in hundredths of a point, so 1200 is 12 pt.
                RunProperties rp1 = new RunProperties() { Language = "en-US", Dirty = false, FontSize = 1200, Spacing = 2 };

                tc = new TableCell();
                tb = new TextBody();
                p = new Paragraph();
                if (i <= value.Length - 1)
                {
                    r = new Run();
                    t = new Text();
                    t.Text = value[i];
                    r.Append(rp1);
                    r.Append(t);
                    p.Append(r);
                }

                p.Append(endParaRPr);

                tb.Append(bodyPr);
                tb.Append(listStyle);
                tb.Append(p);
                tc.Append(tb);
                tc.Append(tableCellProperties);
                tr.Append(tc);
            }

            table.Append(tr);

        }
        /// <summary>
        /// Fills the display table: header columns 2 and 3 get the month numbers, and rows from 1
        /// on get product, range, last count, current count and their difference. Example: last 3
        /// and current 5 writes "2" in column 4.
        /// </summary>
        private void WriteDisplay(DocumentFormat.OpenXml.Drawing.Table table, List<StockDisplayReport> List, string lastMonth, string currentmonth)
        {
            int count = 1;
            SetContent(table, 0, 2, lastMonth);
            SetContent(table, 0, 3, currentmonth);
            foreach (var item in List)
            {
                SetContent(table, count, 0, item.Product);
                SetContent(table, count, 1, item.Range);
                SetContent(table, count, 2, ToString(item.LastDisplay));
                SetContent(table, count, 3, ToString(item.CurrentDisplay));
                SetContent(table, count, 4, ToString(item.CurrentDisplay - item.LastDisplay));
                count++;
            }
            // Blanks the remaining rows up to row 24, so the template table needs at least 25
            // rows. Example: 10 items leave count at 11, and rows 11 to 24 are cleared.
            if (count < 24)
            {
                for (; count <= 24; count++)
                {
                    SetContent(table, count, 0, "");
                    SetContent(table, count, 1, "");
                    SetContent(table, count, 2, "");
                    SetContent(table, count, 3, "");
                    SetContent(table, count, 4, "");
                }
            }
        }
        /// <summary>
        /// Same layout as WriteDisplay but for new displays, limited to the first five items and
        /// three columns: range, last and current.
        /// </summary>
        private void WriteNewDisplay(DocumentFormat.OpenXml.Drawing.Table table, List<StockDisplayReport> List, string lastMonth, string currentmonth)
        {
            int count = 1;
            List = List.Skip(0).Take(5).ToList();
            SetContent(table, 0, 1, lastMonth);
            SetContent(table, 0, 2, currentmonth);
            foreach (var item in List)
            {
                SetContent(table, count, 0, item.Range);
                SetContent(table, count, 1, ToString(item.LastDisplay));
                SetContent(table, count, 2, ToString(item.CurrentDisplay));
                count++;
            }
            // Blanks rows up to 5. Example: 2 items leave count at 3, and rows 3 to 5 are cleared.
            if (count < 6)
            {
                for (; count <= 5; count++)
                {
                    SetContent(table, count, 0, "");
                    SetContent(table, count, 1, "");
                    SetContent(table, count, 2, "");

                }
            }
        }
        /// <summary>
        /// Writes shop name in column 1 and report date as dd/MM/yyyy in column 2, starting at row
        /// 1. The table needs at least List.Count + 1 rows. A null ReportDate throws on .Value.
        /// </summary>
        private void WriteTabledata(DocumentFormat.OpenXml.Drawing.Table table, List<ImageDisplay> List)
        {
            int count = 1;
            foreach (var item in List)
            {
                SetContent(table, count, 1, item.ShopName);
                SetContent(table, count, 2, item.ReportDate.Value.ToString("dd/MM/yyyy"));
                count++;
            }
        }
        /// <summary>
        /// Opens the file from GetFilePttx for editing. The first slide is the cover, and the next
        /// three are templates for the shop table, the shop info and the photo group. It appends
        /// cloned slides for every shop, deletes the three templates, and returns the file name, or
        /// the exception message on failure.
        /// </summary>
        protected string ToPptx()
        {
            string strFilePath = GetFilePttx("ShopChecking.pptx");
            try
            {
                string tempImage = Server.MapPath("~") + "//Content//Images//noimage.png";
                // cbMonth's value must be in yyyy-MM form. A month part of 03 gives currentmonth
                // "3" and lastMonth "2"; month 01 gives lastMonth "12" because AddMonths rolls
                // back into the previous year.
                DateTime now = DateTime.ParseExact(cbMonth.Value.ToString(), "yyyy-MM", CultureInfo.InvariantCulture);
                var year = cbMonth.Value.ToString();
                string lastMonth = now.AddMonths(-1).Month.ToString();
                string currentmonth = now.Month.ToString();
                // pos only grows, giving every cloned slide a distinct relationship id. Gaps in
                // the sequence do not matter.
                int pos = 2;
                using (PresentationDocument presentationDocument = PresentationDocument.Open(strFilePath, true))
                {
                    PresentationPart presentationPart = presentationDocument.PresentationPart;
                    SlideId firstSlideId = presentationPart.Presentation.SlideIdList.GetFirstChild<SlideId>();
                    SlidePart slideTemplate = (SlidePart)presentationPart.GetPartById(firstSlideId.RelationshipId);

                    SwapPlaceholderText(slideTemplate, "lbldate", now.ToString("yyyy-MM"));

                    #region shopscope
                    SlideId ShopTableInfo = firstSlideId.NextSibling<SlideId>();
                    SlidePart ShopTableTemplate = (SlidePart)presentationPart.GetPartById(ShopTableInfo.RelationshipId);
                    //----------------------
                    SlideId shopinfo = ShopTableInfo.NextSibling<SlideId>();
                    SlidePart shopinfoTemplate = (SlidePart)presentationPart.GetPartById(shopinfo.RelationshipId);
                    //-----------------------------------
                    SlideId groupmain = shopinfo.NextSibling<SlideId>();
                    SlidePart groupmainTemplate = (SlidePart)presentationPart.GetPartById(groupmain.RelationshipId);
                    List<string> temInformation = null;
                    // adddata Table shop
                    var Shops = GetListShoptable(now.Year, now.Month);
                    int pagesize = 24;
                    // Ceiling division into pages of 24 rows. Example: 50 shops give 3 table
                    // slides (24, 24, 2), and 48 give 2.
                    int pagetotal = Shops.Count % pagesize == 0 ? (Shops.Count / pagesize) : (Shops.Count / pagesize) + 1;
                    for (int i = 1; i <= pagetotal; i++)
                    {
                        var shoplist = Shops.Skip((i - 1) * pagesize).Take(pagesize).ToList();
                        var ShopTableslide = CloneSlidePart(presentationPart, ShopTableTemplate, pos);
                        var table = GetTable(ShopTableslide, 0);
                        WriteTabledata(table, shoplist);
                        pos++;
                    }
                    int count = 1;
                    int index = 1;
                    // The placeholder image is read once and reused wherever a photo is missing.
                    byte[] bNotavailable = File.ReadAllBytes(tempImage);
                    #endregion

                    #region add ImageInfo
                    OutletBL outlet = new OutletBL();
                    ImageDisplayBL image = new ImageDisplayBL();
                    StockDisplayReportBL stock = new StockDisplayReportBL();
                    foreach (var item in Shops)
                    {
                        temInformation = new List<string>();
                        Outlet shopinfoitem = outlet.GetById(item.ShopId.Value);
                        var slideinfo = CloneSlidePart(presentationPart, shopinfoTemplate, pos);
                        SwapPlaceholderText(slideinfo, "lblShopName", string.Format("{0}.{1}", index, item.ShopName));
                        // Each shop info slide gets one image: the outlet's Pic, or the
                        // placeholder when Pic is null.
                        AddImags(tempImage, slideinfo, temInformation, shopinfoitem.Pic == null ? bNotavailable : shopinfoitem.Pic, count);

                        count++;

                        SwapPhoto(slideinfo, temInformation);
                        // Table index 1 receives the full display table and index 0 the
                        // new-display table; the indexes count graphic frames on the slide.
                        WriteDisplay(GetTable(slideinfo, 1), stock.getByShopId(item.ShopId.Value, now.Year, now.Month), lastMonth, currentmonth);
                        WriteNewDisplay(GetTable(slideinfo, 0), stock.getNewDisplayByShopId(item.ShopId.Value, now.Year, now.Month), lastMonth, currentmonth);
                        pos++;
                        #region imagedisplay

                        // m_Dateformat is the date format that the image query expects for the
                        // report date.
                        var ImageByShop = image.getGetImagepptx(item.ShopId.Value, item.ReportDate.Value.ToString(m_Dateformat));
                        int dpSize = 4;
                        // Ceiling division into groups of four photos. Example: 9 photos give 3
                        // group slides.
                        int dptotal = ImageByShop.Count % dpSize == 0 ? (ImageByShop.Count / dpSize) : (ImageByShop.Count / dpSize) + 1;
                        for (int j = 1; j <= dptotal; j++)
                        {
                            // count restarts per group slide, so its images get ids rIdImg3 to
                            // rIdImg6.
                            count = 1;
                            temInformation = new List<string>();
                            var slideDisplay = CloneSlidePart(presentationPart, groupmainTemplate, pos);
                            SwapPlaceholderText(slideDisplay, "lblShopName", string.Format("{0}.{1}", index, item.ShopName));
                            SwapPlaceholderText(slideDisplay, "lastmonth", lastMonth);
                            SwapPlaceholderText(slideDisplay, "currentmonth", currentmonth);
                            foreach (var itemimg in ImageByShop.Skip((j - 1) * dpSize).Take(dpSize).ToList())
                            {
                                AddImags(tempImage, slideDisplay, temInformation, itemimg.BinaryImg, count);
                                count++;
                            }
                            // Pads with the placeholder until the slide has four image ids.
                            // Example: the third slide for 9 photos gets 1 real photo and 3
                            // placeholders.
                            while (temInformation.Count - dpSize < 0)
                            {
                                AddImags(tempImage, slideDisplay, temInformation, bNotavailable, count);
                                count++;
                            }
                            SwapPhoto(slideDisplay, temInformation);
                            pos++;
                        }
                        #endregion
                        count++;
                        pos++;
                        index++;
                    }

                    #endregion

                    // The templates are removed only after all clones are made, because cloning
                    // reads their slide streams.
                    DeleteTemplateSlide(presentationPart, ShopTableTemplate, ShopTableInfo);
                    DeleteTemplateSlide(presentationPart, shopinfoTemplate, shopinfo);
                    DeleteTemplateSlide(presentationPart, groupmainTemplate, groupmain);
                }
            }
            catch (Exception ex)
            {
                // On failure the message is returned in place of the file name, and the caller
                // builds its link from it.
                return ex.Message;
            }

            return Path.GetFileName(strFilePath);
        }

        private List<ImageDisplay> GetListShoptable(int Year, int Month)
        {

            // Uses only year, month, the literal 1 and the current user name; every other filter
            // is passed as null.
            return new ImageDisplayBL().getImageExport(null, null, null, null, null, null, Year, Month, null, null, null, null, 1,userInfo.UserName);
        }
        protected void ExportASPxCallbackPanel_Callback(object sender, CallbackEventArgsBase e)
        {
            // Builds the download link as Uploads/{EmployeeId}/{value returned by ToPptx}.
            hpExport.NavigateUrl = string.Format("../Uploads/{0}/{1}", userInfo.EmployeeId,ToPptx());
            hpExport.ForeColor = Color.MidnightBlue;
            hpExport.Text = "Save As";
            hpExport.ClientVisible = true;
        }
        /// <summary>
        /// Main export. It uses the rows of odsSale as the shop list and, for the selected month
        /// and region, loads outlets, photos and stock summaries. It builds one DisplayResult per
        /// row, fills a copy of the template .pptx, then shows the link and deletes this employee's
        /// older exports.
        /// </summary>
        protected void btnDownload_Click(object sender, EventArgs e)
        {
            try
            {
                if (cbMonth.SelectedIndex <= -1)
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Please select Month!.";
                    return;
                }
                string strMonth = null;
                string Year = null;

                string FromDate = null;
                string ToDate = null;
                string Area = null;
                string Region = null;
                string Shop = null;
                int? monthCheck = null;
                int? yearCheck = null;
                int monthIndex = cbMonth.SelectedIndex;
                if (monthIndex > -1)
                {
                    List<TermInfo> lst = odsMonth.Select().Cast<TermInfo>().ToList();
                    if (lst != null && lst.Count > 0)
                    {
                        strMonth = lst[monthIndex].Month.Value.ToString();
                        monthCheck = lst[monthIndex].Month.Value;
                        Year = lst[monthIndex].Year.Value.ToString();
                        yearCheck = lst[monthIndex].Year.Value;
                    }
                }

                // A blank "gfk" leaves Region null instead of an empty string.
                if (!string.IsNullOrWhiteSpace(hdfKey["gfk"].ToString()))
                {
                    Region = hdfKey.Get("gfk").ToString();
                }
                // odsSale runs with whatever parameters were last set on it, normally by
                // filtering.
                List<ImageDisplay> lstMaster = odsSale.Select().Cast<ImageDisplay>().ToList();
                if (lstMaster != null && lstMaster.Count > 0)
                {
                    OutletBL o = new OutletBL();
                    var lstshop = o.getOutletWithReference(null, null, Region, null, null, null);
                    ImageDisplayBL image = new ImageDisplayBL();

                    var getimages = image.dataRawNew(Region, null, null, yearCheck, monthCheck, null, null, hdfKey.Get("userName").ToString());
                    StockDisplayReportBL stockReport = new StockDisplayReportBL();
                    var getStock = stockReport.StockDisplaySummaryNew(Region, yearCheck, monthCheck, null, null);
                    var getStockNewDisplay = stockReport.StockDisplaySummaryNewDisplayNew(Region, yearCheck, monthCheck, null, null);

                    string ImgUrlDefault = System.Web.HttpContext.Current.Server.MapPath("/Content/Images/image_not_available.jpg");
                    List<DisplayResult> rs = new List<DisplayResult>();
                    for (int m = 0; m < lstMaster.Count; m++)
                    {
                        // Photos are matched to a row by shop code and report date, and stock rows
                        // by ShopId.
                        var _lstgetImage = getimages.Where(getImage => (getImage.ShopCode == lstMaster[m].ShopCode && getImage.ReportDate == lstMaster[m].ReportDate)).ToList();
                        var getStockbyRetailShop = getStock.AsEnumerable().Where(d => d.Field<int>("ShopId") == lstMaster[m].ShopId).ToList();
                        var getNewDisplaybyRetailShop = getStockNewDisplay.AsEnumerable().Where(d => d.Field<int>("ShopId") == lstMaster[m].ShopId).ToList();

                        DisplayResult n = new DisplayResult();
                        n.ShopName = lstMaster[m].ShopName;
                        // Falls back to the default image path when no outlet matches the shop or
                        // its PathPic is null.
                        n.PathPic = lstshop.Where(s => s.ShopId == lstMaster[m].ShopId).Select(s => s.PathPic).FirstOrDefault() ?? ImgUrlDefault;
                        n.Account = lstMaster[m].Account;
                        n.ReportDate = Convert.ToDateTime(lstMaster[m].ReportDate).ToString(m_Dateformat);
                        n.EmployeeName = lstMaster[m].EmployeeName;
                        // CopyToDataTable throws on an empty sequence, so an empty DataTable is
                        // used instead.
                        n.dtDisplay = (getStockbyRetailShop != null && getStockbyRetailShop.Count > 0) ? getStockbyRetailShop.CopyToDataTable() : new DataTable();
                        n.dtnewDisplay = (getNewDisplaybyRetailShop != null && getNewDisplaybyRetailShop.Count > 0) ? getNewDisplaybyRetailShop.CopyToDataTable() : new DataTable();

                        List<imgQuariza> lstImag = new List<imgQuariza>();

                        if (_lstgetImage != null && _lstgetImage.Count > 0)
                        {
                            // Five fixed product codes, checked in this order and
                            // case-insensitively. Each code with at least one photo yields one
                            // imgQuariza, and therefore one slide later.
                            string sProduct = "REF,WM,VC,RC,AP";
                            string[] style = sProduct.Split(',');
                            for (int p = 0; p < style.Length; p++)
                            {
                                var _lstgetImage2 = _lstgetImage.Where(im => im.Product.ToLower() == style[p].ToLower()).ToList();
                                if (_lstgetImage2 != null && _lstgetImage2.Count > 0)
                                {
                                    imgQuariza eQuariza = new imgQuariza();
                                    // Product and Model are taken from the first photo of the
                                    // group.
                                    try
                                    {
                                        eQuariza.Product = _lstgetImage2[0].Product;
                                        eQuariza.Model = _lstgetImage2[0].Model;
                                    }
                                    catch
                                    {
                                    }
                                    // Takes the first four photos of the group. A missing index or
                                    // a PhotoUrl that MapPath rejects falls back to the default
                                    // image. Example: 2 photos leave imgpath3 and imgpath4 at the
                                    // default.
                                    try
                                    {
                                        eQuariza.imgpath1 = System.Web.HttpContext.Current.Server.MapPath(_lstgetImage2[0].PhotoUrl);
                                    }
                                    catch
                                    {
                                        eQuariza.imgpath1 = ImgUrlDefault;
                                    }
                                    try
                                    {
                                        eQuariza.imgpath2 = System.Web.HttpContext.Current.Server.MapPath(_lstgetImage2[1].PhotoUrl);
                                    }
                                    catch
                                    {
                                        eQuariza.imgpath2 = ImgUrlDefault;
                                    }
                                    try
                                    {
                                        eQuariza.imgpath3 = System.Web.HttpContext.Current.Server.MapPath(_lstgetImage2[2].PhotoUrl);
                                    }
                                    catch
                                    {
                                        eQuariza.imgpath3 = ImgUrlDefault;
                                    }
                                    try
                                    {
                                        eQuariza.imgpath4 = System.Web.HttpContext.Current.Server.MapPath(_lstgetImage2[3].PhotoUrl);
                                    }
                                    catch
                                    {
                                        eQuariza.imgpath4 = ImgUrlDefault;
                                    }
                                    lstImag.Add(eQuariza);
                                }
                            }
                        }
                        n.imgQuariza = lstImag;
                        rs.Add(n);
                    }
                    if (rs != null && rs.Count > 0)
                    {
                        string qImage = string.Format("{0}Content/Images/image_not_available.jpg", Server.MapPath("~"));

                        // The name is {EmployeeId}_{today as yyyyMMdd}_{current millisecond, 0 to
                        // 999}.pptx. File.Copy overwrites, so a clash replaces the earlier file.
                        string pptx_filename = string.Format("{0}_{1}_{2}.pptx", userInfo.EmployeeId, DateTime.Now.ToString("yyyyMMdd"), DateTime.Now.Millisecond);
                        string template_filename = string.Format("{0}Pages/Uploads/{1}", Server.MapPath("~"), pptx_filename);
                        string template_path = string.Format("{0}Content/template/displayTemplateNew.pptx", Server.MapPath("~"));
                        if (!Code.Presentation.FileInUse(template_path))
                            File.Copy(template_path, template_filename, true);
                        else
                            File.Copy(template_path, template_filename, true);

                        using (PresentationDocument presDoc = PresentationDocument.Open(template_filename, true))
                        {
                            PresentationPart presentationPart = presDoc.PresentationPart;
                            // The template's slides are addressed by fixed relationship ids rId2
                            // to rId5: title, report, detail and per-product photos. rId3 is never
                            // cloned, only removed at the end.
                            SlidePart slideTD = (SlidePart)presentationPart.GetPartById("rId2");

                            // slide 1
                            var reportpart = Code.Presentation.CloneSlidePart(presentationPart, slideTD, 1);
                            Code.Presentation.SwapPlaceholderText(reportpart, "Title", string.Format("SHOP CHECKING REPORT - {0}", hdfKey.Get("userName").ToString()));
                            // The "Y" pattern is the year-month form, in English month names.
                            Code.Presentation.SwapPlaceholderText(reportpart, "Date", string.Format("Date Report: {0}", DateTime.Now.ToString("Y", CultureInfo.CreateSpecificCulture("en"))));
                            reportpart.Slide.Save();

                            SlidePart reportslide = (SlidePart)presentationPart.GetPartById("rId3");
                            SlidePart detailTemplate = (SlidePart)presentationPart.GetPartById("rId4");
                            SlidePart lastTemplate = (SlidePart)presentationPart.GetPartById("rId5");
                            // pos grows with every cloned slide and is passed to the clone helper
                            // as its position.
                            int pos = 4;

                            for (int i = 0; i < rs.Count; i++)
                            {
                                List<string> imageId = new List<string>();
                                var detail = Code.Presentation.CloneSlidePart(presentationPart, detailTemplate, pos);
                                // slide 2
                                Code.Presentation.AddImagPart(qImage, detail, imageId, System.IO.File.ReadAllBytes(rs[i].PathPic), 1);

                                Code.Presentation.SwapPhoto(detail, imageId);
                                Code.Presentation.SwapPlaceholderText(detail, "ShopTitle", string.Format("{0}", rs[i].ShopName));

                                var dtTable = rs[i].dtDisplay;
                                var table = GetTable(detail, 0);
                                // Header column 2 shows the report month abbreviated, e.g. "Mar".
                                SetContent(table, 0, 2, Convert.ToDateTime(rs[i].ReportDate).ToString("MMM", CultureInfo.CreateSpecificCulture("en")));
                                if (dtTable != null && dtTable.Rows.Count > 0)
                                {
                                    foreach (DataRow item in dtTable.Rows)
                                    {
                                        // Each stock row adds one table row from its Product,
                                        // Range and No.Cur columns. An empty dtDisplay adds none.
                                        AddRow(table, new string[] { Convert.ToString(item["Product"]), Convert.ToString(item["Range"]), Convert.ToString(item["No.Cur"]) });
                                    }
                                }
                                detail.Slide.Save();
                                pos++;
                                // One extra slide is added per product group that had photos.
                                var lstSubTitle = rs[i].imgQuariza;
                                if (lstSubTitle != null && lstSubTitle.Count > 0)
                                {
                                    for (int j = 0; j < lstSubTitle.Count; j++)
                                    {
                                        SlidePart last = Code.Presentation.CloneSlidePart(presentationPart, lastTemplate, pos);
                                        List<string> imageId2 = new List<string>();
                                        // Each image is read in its own try, so an unreadable file
                                        // only leaves that image out of imageId2.
                                        try
                                        {
                                            Code.Presentation.AddImagPart(qImage, last, imageId2, System.IO.File.ReadAllBytes(lstSubTitle[j].imgpath1), 1);
                                        }
                                        catch { }
                                        try
                                        {
                                            Code.Presentation.AddImagPart(qImage, last, imageId2, System.IO.File.ReadAllBytes(lstSubTitle[j].imgpath2), 2);
                                        }
                                        catch { }
                                        try
                                        {
                                            Code.Presentation.AddImagPart(qImage, last, imageId2, System.IO.File.ReadAllBytes(lstSubTitle[j].imgpath3), 3);
                                        }
                                        catch { }
                                        try
                                        {
                                            Code.Presentation.AddImagPart(qImage, last, imageId2, System.IO.File.ReadAllBytes(lstSubTitle[j].imgpath4), 4);
                                        }
                                        catch { }

                                        Code.Presentation.SwapPlaceholderText(last, "ShopTitle", string.Format("{0} - Product: {1}", rs[i].ShopName, lstSubTitle[j].Product));
                                        // "dd MMM" gives e.g. "05 Mar".
                                        Code.Presentation.SwapPlaceholderText(last, "Month1", string.Format("{0}", Convert.ToDateTime(rs[i].ReportDate).ToString("dd MMM", CultureInfo.CreateSpecificCulture("en"))));
                                        Code.Presentation.SwapPhoto(last, imageId2);
                                        last.Slide.Save();
                                        pos++;
                                    }
                                }
                            }

                            #region Sol
                            // Relies on the four template entries still being the first four in
                            // the slide list after all the clones have been added.
                            SlideId slideId = presentationPart.Presentation.SlideIdList.GetFirstChild<SlideId>();
                            SlideId slideId1 = slideId.NextSibling<SlideId>();
                            SlideId slideId2 = slideId1.NextSibling<SlideId>();
                            SlideId slideId3 = slideId2.NextSibling<SlideId>();

                            Code.Presentation.DeleteTemplateSlide(presentationPart, slideTD, slideId);
                            Code.Presentation.DeleteTemplateSlide(presentationPart, reportslide, slideId1);
                            Code.Presentation.DeleteTemplateSlide(presentationPart, detailTemplate, slideId2);
                            Code.Presentation.DeleteTemplateSlide(presentationPart, lastTemplate, slideId3);

                            // Saves the presentation only after the template slides have been
                            // removed.
                            presentationPart.Presentation.Save();
                            #endregion
                            hpExport.NavigateUrl = "../Pages/Uploads/" + pptx_filename;
                            hpExport.ForeColor = Color.MidnightBlue;
                            hpExport.Text = "Save As";
                            hpExport.ClientVisible = true;
                            // After a successful export, every other file in Uploads whose name
                            // starts with "{EmployeeId}_" is deleted, so each employee keeps only
                            // the latest file. Example: prefix "7_" does not match "17_...".
                            FileInfo info = new FileInfo(template_filename);
                            if (info.Exists)
                            {
                                string dir = string.Format("{0}Pages/Uploads/", Server.MapPath("~"));
                                if (System.IO.Directory.Exists(dir))
                                {
                                    foreach (string filename in System.IO.Directory.GetFiles(dir))
                                    {
                                        if (filename != info.FullName && Path.GetFileName(filename).StartsWith(userInfo.EmployeeId + "_"))
                                        {
                                            System.IO.File.Delete(filename);
                                        }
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
                        // No result rows produced, so no file is built.
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Không có dữ liệu!";
                    }
                }
                else
                {
                    // odsSale returned no rows.
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Không có dữ liệu!";
                }
            }
            catch (Exception ex)
            {
                // Shows the message as an alert and then rethrows, so the request also fails.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
                throw ex;
            }
        }

        /// <summary>
        /// Fills a detail-row control from the grid row's key, which is expected in the form
        /// shopId|reportDate|shopName. Example: "12|x|Shop A" sets shopId 12, rpDate "x" and
        /// ShopName "Shop A". A key with fewer than three segments throws IndexOutOfRangeException.
        /// </summary>
        protected void DisplayImageDetail_Load(object sender, EventArgs e)
        {
            DisplayImageDetailNew c = sender as DisplayImageDetailNew;
            GridViewDetailRowTemplateContainer cont = c.NamingContainer as GridViewDetailRowTemplateContainer;
            ASPxGridView gridView = cont.Grid;

            object key = gridView.GetRowValues(cont.VisibleIndex, gridView.KeyFieldName);
            if (key != null)
            {
                if (key.ToString().Split('|')[0] != null)
                {
                    c.shopId = Convert.ToInt32(key.ToString().Split('|')[0]);
                }
                if (key.ToString().Split('|')[1] != null)
                {
                    c.rpDate = key.ToString().Split('|')[1];
                }
                if (key.ToString().Split('|')[1] != null)
                {
                    c.ShopName = key.ToString().Split('|')[2];
                }

                c.BindData();
            }
        }
        /// <summary>
        /// One product group for a shop. imgpath1 to imgpath4 hold up to four photo file paths,
        /// each falling back to the default image.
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

            public String imgpath1 { get; set; }

            public String imgpath2 { get; set; }

            public String imgpath3 { get; set; }

            public String imgpath4 { get; set; }
        }
        /// <summary>
        /// Per-shop export data: the picture path, product photo groups, and the display and
        /// new-display stock tables used by btnDownload_Click.
        /// </summary>
        private class DisplayResult
        {
            public string Account { get; set; }
            public string ShopName { get; set; }
            public string ReportDate { get; set; }
            public string EmployeeName { get; set; }
            public Byte[] Pic { get; set; }
            public string PathPic { get; set; }
            public List<imgQuariza> imgQuariza { get; set; }
            public DataTable dtDisplay { get; set; }
            public DataTable dtnewDisplay { get; set; }
        }
    }

}
