using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;
using Text = DocumentFormat.OpenXml.Drawing.Text;

namespace WebApplication.Code
{
    /// <summary>Slides of the PowerPoint reports: copies of a template's slides whose texts and pictures are replaced.</summary>
    public static class Presentation
    {
        /// <summary>True when another process holds the file open.</summary>
        public static bool FileInUse(string path)
        {
            // Opening with FileShare.None fails while any other handle is open. A missing file
            // also raises an IOException, so File.Exists makes a missing file report false rather
            // than in use.
            try
            {
                using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                return false;
            }
            catch (IOException)
            {
                return File.Exists(path);
            }
        }

        /// <summary>A copy of the template slide (relationship "newSlide{pos}") put after the slide of the highest id.</summary>
        public static SlidePart CloneSlidePart(PresentationPart presentationPart, SlidePart slideTemplate, int pos)
        {
            SlidePart slidePart = presentationPart.AddNewPart<SlidePart>("newSlide" + pos);
            // Only the slide XML is copied. The template's image and other relationships are not,
            // so pictures are added afresh with AddImagPart and rebound by SwapPhoto.
            using (Stream stream = slideTemplate.GetStream(FileMode.Open))
                slidePart.FeedData(stream);
            // A slide part needs a layout relationship. The template's layout part is shared, not
            // copied.
            slidePart.AddPart(slideTemplate.SlideLayoutPart);

            SlideIdList slideIdList = presentationPart.Presentation.SlideIdList;
            // If no id exceeds 1, prevSlideId stays null.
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
            // The new slide goes after the highest id, not after the last slide in order. Ids 256,
            // 258, 257 give id 259, placed after 258 and so before 257.
            SlideId generatedId = slideIdList.InsertAfter(new SlideId(), prevSlideId);
            generatedId.Id = maxSlideId;
            generatedId.RelationshipId = presentationPart.GetIdOfPart(slidePart);
            return slidePart;
        }

        /// <summary>Adds a picture to the slide as relationship "rIdImg{2 + count}" and lists that id; no bytes: the picture of the file noImagePath.</summary>
        public static void AddImagPart(string noImagePath, SlidePart newSlide, List<string> lstImgId, byte[] bytes, int count)
        {
            // A count of 0 gives "rIdImg2". Using the same count twice on one slide repeats the
            // id.
            string rIdImg = "rIdImg" + (2 + count);
            lstImgId.Add(rIdImg);
            if (bytes == null) bytes = File.ReadAllBytes(noImagePath);
            // The part is always typed PNG, whatever the bytes hold.
            ImagePart imagePart = newSlide.AddImagePart(ImagePartType.Png, rIdImg);
            using (MemoryStream ms = new MemoryStream(bytes))
                imagePart.FeedData(ms);
        }

        /// <summary>The slide's pictures, in order, show the listed images.</summary>
        public static void SwapPhoto(SlidePart slidePart, List<string> imgId)
        {
            int i = 0;
            // Blips are matched in document order. Blips beyond the list keep their old Embed, and
            // ids beyond the blips go unused.
            foreach (Blip blip in slidePart.Slide.Descendants<Blip>().ToList())
            {
                if (i < imgId.Count)
                {
                    blip.Embed = imgId[i];
                    i++;
                }
            }
            slidePart.Slide.Save();
        }

        /// <summary>Every text of the slide that reads placeholder becomes value.</summary>
        public static void SwapPlaceholderText(SlidePart slidePart, string placeholder, string value)
        {
            // Only a whole text element equal to the placeholder matches, so a placeholder split
            // across runs stays. ToList fixes the set before the texts change.
            foreach (Text txt in slidePart.Slide.Descendants<Text>().Where(t => t.Text.Equals(placeholder)).ToList())
                txt.Text = value;
        }

        /// <summary>Removes a template slide from the presentation.</summary>
        public static void DeleteTemplateSlide(PresentationPart presentationPart, SlidePart slideTemplate, SlideId sldid)
        {
            // Both the list entry and the part go. Leaving either one behind leaves a reference to
            // nothing.
            presentationPart.Presentation.SlideIdList.RemoveChild(sldid);
            presentationPart.DeletePart(slideTemplate);
        }
    }
}

namespace WebApplication.other
{
    /// <summary>The namespace the photo pages import.</summary>
    internal static class NamespaceMarker { }
}
