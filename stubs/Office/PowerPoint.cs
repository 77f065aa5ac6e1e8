// Stand-in for the PowerPoint interop (Microsoft.Office.Interop.PowerPoint with Microsoft.Office.Core), which drives an
// installed PowerPoint. Compiled into WebApplication: a presentation is opened with OpenXml for its slides and slide size,
// and a slide's Export writes a blank JPEG of the asked size.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoFalse = 0
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    public class Application
    {
        public Application() { Presentations = new Presentations(); }

        public Presentations Presentations { get; private set; }

        /// <summary>Ends the PowerPoint program (nothing to end here).</summary>
        public void Quit() { }
    }

    public class Presentations
    {
        /// <summary>Reads the .pptx: one Slide per slide, the slide size in points.</summary>
        public Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
        {
            // ReadOnly, Untitled and WithWindow are ignored here: the file is always opened
            // read-only with no window, unlike PowerPoint, which follows them.
            using (PresentationDocument doc = PresentationDocument.Open(FileName, false))
            {
                var presentation = doc.PresentationPart.Presentation;
                int count = presentation.SlideIdList == null ? 0 : presentation.SlideIdList.Count();
                var size = presentation.SlideSize;
                // 12700 EMU a point; PowerPoint's default slide is 10 x 7.5 inches
                float width = size == null || size.Cx == null ? 720f : size.Cx.Value / 12700f;
                float height = size == null || size.Cy == null ? 540f : size.Cy.Value / 12700f;
                return new Presentation(count, width, height);
            }
        }
    }

    public class Presentation
    {
        internal Presentation(int count, float width, float height)
        {
            var slides = new List<Slide>();
            for (int i = 1; i <= count; i++) slides.Add(new Slide(i));
            Slides = new Slides(slides);
            SlideMaster = new Master { Width = width, Height = height };
        }

        public Slides Slides { get; private set; }
        public Master SlideMaster { get; private set; }

        public void Close() { }
    }

    /// <summary>The slides, counted from 1.</summary>
    public class Slides
    {
        private readonly List<Slide> slides;
        internal Slides(List<Slide> slides) { this.slides = slides; }

        public Slide this[int index] { get { return slides[index - 1]; } }
    }

    public class Slide
    {
        internal Slide(int number) { SlideNumber = number; }

        public int SlideNumber { get; private set; }

        /// <summary>Writes the slide as a picture of ScaleWidth x ScaleHeight (a blank one: nothing renders the slide here).</summary>
        public void Export(string FileName, string FilterName, int ScaleWidth, int ScaleHeight)
        {
            // FilterName is ignored: a JPEG is always written, whereas PowerPoint writes in the
            // named filter's format.
            using (var bitmap = new Bitmap(Math.Max(1, ScaleWidth), Math.Max(1, ScaleHeight)))
            {
                using (var g = Graphics.FromImage(bitmap)) g.Clear(Color.White);
                bitmap.Save(FileName, ImageFormat.Jpeg);
            }
        }
    }

    public class Master
    {
        public float Width { get; set; }
        public float Height { get; set; }
    }
}
