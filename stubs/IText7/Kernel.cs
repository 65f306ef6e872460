// Stand-in for iText 7 (itext7 for .NET: iText.Kernel.*, iText.IO.*), which no registry reachable here serves.
// Only the members the project calls. The PDF is really written: PdfDocument hands the work to
// iTextSharp.LGPLv2.Core (an iTextSharp 4 port) — a Document/PdfWriter pair opened on the caller's
// stream or file; pages, page events, direct-content text and images go through it.
using System;
using System.Collections.Generic;
using System.IO;
using iText.Kernel.Events;
using iText.Kernel.Geom;
using S = iTextSharp.text;
using SP = iTextSharp.text.pdf;

namespace iText.Kernel.Geom
{
    /// <summary>Rectangle in PDF points, origin bottom-left (iText 7 form: x, y, width, height).</summary>
    public class Rectangle
    {
        protected float x, y, width, height;

        public Rectangle(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }

        public Rectangle(float width, float height) : this(0, 0, width, height) { }

        public virtual float GetX() => x;
        public virtual float GetY() => y;
        public virtual float GetWidth() => width;
        public virtual float GetHeight() => height;
        public virtual float GetLeft() => x;
        public virtual float GetBottom() => y;
        public virtual float GetRight() => x + width;
        public virtual float GetTop() => y + height;
    }

    /// <summary>Page sizes in points.</summary>
    public class PageSize : Rectangle
    {
        public static readonly PageSize A3 = new PageSize(842, 1191);
        public static readonly PageSize A4 = new PageSize(595, 842);
        public static readonly PageSize A5 = new PageSize(420, 595);
        public static readonly PageSize LETTER = new PageSize(612, 792);
        public static readonly PageSize Default = A4;

        public PageSize(float width, float height) : base(0, 0, width, height) { }

        public PageSize(Rectangle box) : base(box.GetX(), box.GetY(), box.GetWidth(), box.GetHeight()) { }

        /// <summary>The same page turned to landscape (width and height swapped).</summary>
        public PageSize Rotate() => new PageSize(height, width);

        internal S.Rectangle ToSharp() => new S.Rectangle(width, height);
    }
}

namespace iText.Kernel.Colors
{
    /// <summary>A colour; iText 7 keeps its components between 0 and 1.</summary>
    public class Color
    {
        protected readonly float[] colorValue;

        protected Color(float[] colorValue) { this.colorValue = colorValue; }

        public virtual float[] GetColorValue() => (float[])colorValue.Clone();

        internal virtual S.BaseColor ToSharp() =>
            new S.BaseColor(colorValue[0], colorValue[1], colorValue[2]);
    }

    public class DeviceRgb : Color
    {
        public static readonly DeviceRgb BLACK = new DeviceRgb(0, 0, 0);
        public static readonly DeviceRgb WHITE = new DeviceRgb(255, 255, 255);
        public static readonly DeviceRgb RED = new DeviceRgb(255, 0, 0);
        public static readonly DeviceRgb GREEN = new DeviceRgb(0, 255, 0);
        public static readonly DeviceRgb BLUE = new DeviceRgb(0, 0, 255);

        public DeviceRgb(int r, int g, int b)
            : base(new[] { Clamp(r) / 255f, Clamp(g) / 255f, Clamp(b) / 255f }) { }

        /// <summary>
        /// Components outside 0 to 1 are stored as given in this stub, whereas iText 7 clamps them
        /// into that range.
        /// </summary>
        public DeviceRgb(float r, float g, float b) : base(new[] { r, g, b }) { }

        public DeviceRgb() : this(0, 0, 0) { }

        private static int Clamp(int v) => v < 0 ? 0 : v > 255 ? 255 : v;
    }

    public static class ColorConstants
    {
        public static readonly Color BLACK = DeviceRgb.BLACK;
        public static readonly Color WHITE = DeviceRgb.WHITE;
        public static readonly Color RED = DeviceRgb.RED;
        public static readonly Color GREEN = DeviceRgb.GREEN;
        public static readonly Color BLUE = DeviceRgb.BLUE;
        public static readonly Color GRAY = new DeviceRgb(128, 128, 128);
        public static readonly Color LIGHT_GRAY = new DeviceRgb(192, 192, 192);
    }

    /// <summary>CSS colour names and #rgb/#rrggbb/rgb(r,g,b) notation.</summary>
    public static class WebColors
    {
        /// <summary>
        /// Only these names are known here, whereas iText 7's table holds the whole CSS colour-name
        /// list. Any other name falls through to the hex checks and then to black.
        /// </summary>
        private static readonly Dictionary<string, int> Names = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            ["black"] = 0x000000, ["white"] = 0xFFFFFF, ["red"] = 0xFF0000, ["green"] = 0x008000,
            ["blue"] = 0x0000FF, ["yellow"] = 0xFFFF00, ["gray"] = 0x808080, ["grey"] = 0x808080,
            ["silver"] = 0xC0C0C0, ["lightgray"] = 0xD3D3D3, ["lightgrey"] = 0xD3D3D3,
            ["darkgray"] = 0xA9A9A9, ["darkgrey"] = 0xA9A9A9, ["gainsboro"] = 0xDCDCDC,
            ["whitesmoke"] = 0xF5F5F5, ["navy"] = 0x000080, ["royalblue"] = 0x4169E1,
            ["darkblue"] = 0x00008B, ["lightblue"] = 0xADD8E6, ["orange"] = 0xFFA500,
            ["maroon"] = 0x800000, ["purple"] = 0x800080, ["teal"] = 0x008080, ["olive"] = 0x808000,
            ["lime"] = 0x00FF00, ["aqua"] = 0x00FFFF, ["cyan"] = 0x00FFFF, ["fuchsia"] = 0xFF00FF,
            ["magenta"] = 0xFF00FF, ["darkred"] = 0x8B0000, ["darkgreen"] = 0x006400,
        };

        /// <summary>Parses the colour; an unknown name gives black, as iText 7 does.</summary>
        public static DeviceRgb GetRGBColor(string name)
        {
            string s = (name ?? string.Empty).Trim();
            if (s.StartsWith("#")) s = s.Substring(1);
            if (s.StartsWith("rgb(", StringComparison.OrdinalIgnoreCase) && s.EndsWith(")"))
            {
                var parts = s.Substring(4, s.Length - 5).Split(',');
                if (parts.Length == 3
                    && int.TryParse(parts[0].Trim(), out int r)
                    && int.TryParse(parts[1].Trim(), out int g)
                    && int.TryParse(parts[2].Trim(), out int b))
                    return new DeviceRgb(r, g, b);
            }
            if (Names.TryGetValue(s, out int named))
                return new DeviceRgb((named >> 16) & 0xFF, (named >> 8) & 0xFF, named & 0xFF);
            if (s.Length == 3 && IsHex(s))
                s = new string(new[] { s[0], s[0], s[1], s[1], s[2], s[2] });
            if (s.Length == 6 && IsHex(s))
            {
                int v = Convert.ToInt32(s, 16);
                return new DeviceRgb((v >> 16) & 0xFF, (v >> 8) & 0xFF, v & 0xFF);
            }
            return new DeviceRgb(0, 0, 0);
        }

        private static bool IsHex(string s)
        {
            foreach (char c in s)
                if (!Uri.IsHexDigit(c)) return false;
            return true;
        }
    }
}

namespace iText.Kernel.Font
{
    /// <summary>A font; wraps an iTextSharp BaseFont.</summary>
    public class PdfFont
    {
        internal SP.BaseFont BaseFont { get; }

        internal PdfFont(SP.BaseFont baseFont) { BaseFont = baseFont; }
    }

    public static class PdfFontFactory
    {
        /// <summary>The default font, Helvetica (WinAnsi), as in iText 7.</summary>
        public static PdfFont CreateFont() =>
            new PdfFont(SP.BaseFont.CreateFont(SP.BaseFont.HELVETICA, SP.BaseFont.CP1252, SP.BaseFont.NOT_EMBEDDED));

        /// <summary>One of the 14 standard fonts by name (e.g. "Helvetica-Bold").</summary>
        public static PdfFont CreateFont(string fontProgram) =>
            new PdfFont(SP.BaseFont.CreateFont(fontProgram, SP.BaseFont.CP1252, SP.BaseFont.NOT_EMBEDDED));
    }
}

namespace iText.Kernel.Events
{
    public class Event
    {
        private readonly string type;

        public Event(string type) { this.type = type; }

        public virtual string GetEventType() => type;
    }

    public interface IEventHandler
    {
        void HandleEvent(Event @event);
    }

    public class PdfDocumentEvent : Event
    {
        public const string START_PAGE = "StartPdfPage";
        public const string END_PAGE = "EndPdfPage";

        private readonly iText.Kernel.Pdf.PdfDocument document;
        private readonly iText.Kernel.Pdf.PdfPage page;

        public PdfDocumentEvent(string type, iText.Kernel.Pdf.PdfPage page) : base(type)
        {
            this.page = page;
            this.document = page.GetDocument();
        }

        public virtual iText.Kernel.Pdf.PdfDocument GetDocument() => document;
        public virtual iText.Kernel.Pdf.PdfPage GetPage() => page;
    }
}

namespace iText.Kernel.Pdf
{
    /// <summary>The output: a stream of the caller's or a file path.</summary>
    public class PdfWriter : IDisposable
    {
        internal Stream OutputStream { get; }

        public PdfWriter(Stream os) { OutputStream = os ?? throw new ArgumentNullException(nameof(os)); }

        public PdfWriter(string filename)
            : this(new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.Read)) { }

        public PdfWriter(FileInfo file) : this(file.FullName) { }

        public void Dispose() => OutputStream.Dispose();
    }

    /// <summary>A page: the document it belongs to, its number and its size.</summary>
    public class PdfPage
    {
        private readonly PdfDocument document;
        private readonly PageSize size;

        internal PdfPage(PdfDocument document, int number, PageSize size)
        {
            this.document = document;
            Number = number;
            this.size = size;
        }

        internal int Number { get; }

        public virtual PdfDocument GetDocument() => document;
        public virtual Rectangle GetPageSize() => size;
    }

    /// <summary>
    /// The PDF being written. Opens an iTextSharp document on the writer's stream when the first page
    /// or the first content is needed, and closes it (with the stream) on Close.
    /// </summary>
    public class PdfDocument : IDisposable
    {
        private readonly PdfWriter writer;
        private readonly List<KeyValuePair<string, IEventHandler>> handlers = new List<KeyValuePair<string, IEventHandler>>();
        private S.Document doc;
        private SP.PdfWriter sharpWriter;
        private PageSize defaultPageSize = PageSize.A4;
        private PageSize currentPageSize = PageSize.A4;
        private float[] margins = { 36, 36, 36, 36 }; // top, right, bottom, left
        private bool closed;

        public PdfDocument(PdfWriter writer)
        {
            this.writer = writer ?? throw new ArgumentNullException(nameof(writer));
        }

        public virtual PageSize GetDefaultPageSize() => defaultPageSize;

        public virtual void SetDefaultPageSize(PageSize pageSize)
        {
            defaultPageSize = pageSize;
            if (doc == null) currentPageSize = pageSize;
        }

        public virtual void AddEventHandler(string type, IEventHandler handler)
        {
            handlers.Add(new KeyValuePair<string, IEventHandler>(type, handler));
        }

        public virtual PdfPage AddNewPage() => AddNewPage(defaultPageSize);

        /// <summary>Starts a new page of the given size (the first page when nothing is written yet).</summary>
        public virtual PdfPage AddNewPage(PageSize pageSize)
        {
            currentPageSize = pageSize;
            if (doc == null)
            {
                Open();
            }
            else
            {
                doc.SetPageSize(pageSize.ToSharp());
                doc.NewPage();
                // an empty page is dropped by iTextSharp unless something marks it used
                sharpWriter.PageEmpty = false;
            }
            return GetCurrentPage();
        }

        public virtual int GetNumberOfPages() => doc == null ? 0 : sharpWriter.PageNumber;

        public virtual int GetPageNumber(PdfPage page) => page.Number;

        public virtual bool IsClosed() => closed;

        /// <summary>Finishes the PDF and closes the writer's stream.</summary>
        public virtual void Close()
        {
            if (closed) return;
            Open();
            // iTextSharp refuses to close a document without pages; iText 7 writes one page.
            sharpWriter.PageEmpty = false;
            doc.Close();
            closed = true;
        }

        public void Dispose() => Close();

        internal void SetMargins(float top, float right, float bottom, float left)
        {
            margins = new[] { top, right, bottom, left };
            if (doc != null) doc.SetMargins(left, right, top, bottom);
        }

        internal float[] GetMargins() => margins;

        internal S.Document SharpDocument { get { Open(); return doc; } }

        internal SP.PdfWriter SharpWriter { get { Open(); return sharpWriter; } }

        internal PdfPage GetCurrentPage()
        {
            Open();
            return new PdfPage(this, sharpWriter.PageNumber, currentPageSize);
        }

        internal void Open()
        {
            if (doc != null) return;
            if (closed) throw new InvalidOperationException("Document was closed. It is impossible to execute action.");
            doc = new S.Document(currentPageSize.ToSharp(), margins[3], margins[1], margins[0], margins[2]);
            sharpWriter = SP.PdfWriter.GetInstance(doc, writer.OutputStream);
            sharpWriter.PageEvent = new PageEvents(this);
            doc.Open();
        }

        private void Raise(string type)
        {
            if (handlers.Count == 0) return;
            var page = new PdfPage(this, sharpWriter.PageNumber, currentPageSize);
            foreach (var h in handlers.ToArray())
            {
                if (h.Key == type) h.Value.HandleEvent(new PdfDocumentEvent(type, page));
            }
        }

        private sealed class PageEvents : SP.PdfPageEventHelper
        {
            private readonly PdfDocument owner;

            public PageEvents(PdfDocument owner) { this.owner = owner; }

            public override void OnStartPage(SP.PdfWriter writer, S.Document document) =>
                owner.Raise(PdfDocumentEvent.START_PAGE);

            public override void OnEndPage(SP.PdfWriter writer, S.Document document) =>
                owner.Raise(PdfDocumentEvent.END_PAGE);
        }
    }
}

namespace iText.Kernel.Pdf.Canvas
{
    using iText.Kernel.Font;
    using iText.Kernel.Pdf;

    /// <summary>Low-level drawing on a page: the page's direct content in iTextSharp.</summary>
    public class PdfCanvas
    {
        private readonly PdfPage page;
        private SP.PdfContentByte cb;

        public PdfCanvas(PdfPage page) { this.page = page; }

        /// <summary>
        /// Draws on whichever page the writer has open, not on the page given to the constructor. A
        /// canvas made for an earlier page therefore writes onto the current one, whereas in iText
        /// 7 each canvas writes to its own page's content stream.
        /// </summary>
        private SP.PdfContentByte Content => cb ??= page.GetDocument().SharpWriter.DirectContent;

        public virtual PdfCanvas BeginText() { Content.BeginText(); return this; }
        public virtual PdfCanvas EndText() { Content.EndText(); return this; }
        public virtual PdfCanvas SetFontAndSize(PdfFont font, float size) { Content.SetFontAndSize(font.BaseFont, size); return this; }
        public virtual PdfCanvas MoveText(double x, double y) { Content.MoveText((float)x, (float)y); return this; }
        public virtual PdfCanvas ShowText(string text) { Content.ShowText(text ?? string.Empty); return this; }
        public virtual PdfCanvas MoveTo(double x, double y) { Content.MoveTo((float)x, (float)y); return this; }
        public virtual PdfCanvas LineTo(double x, double y) { Content.LineTo((float)x, (float)y); return this; }
        public virtual PdfCanvas Rectangle(double x, double y, double w, double h) { Content.Rectangle((float)x, (float)y, (float)w, (float)h); return this; }
        public virtual PdfCanvas Stroke() { Content.Stroke(); return this; }
        public virtual PdfCanvas Fill() { Content.Fill(); return this; }
        public virtual PdfCanvas SaveState() { Content.SaveState(); return this; }
        public virtual PdfCanvas RestoreState() { Content.RestoreState(); return this; }

        /// <summary>Nothing to give back: the direct content belongs to the writer.</summary>
        public virtual void Release() { cb = null; }
    }
}

namespace iText.Kernel.Pdf.Canvas.Draw
{
    using iText.Kernel.Colors;

    public interface ILineDrawer
    {
        float GetLineWidth();
        Color GetColor();
    }

    public class SolidLine : ILineDrawer
    {
        private float lineWidth = 1;
        private Color color = ColorConstants.BLACK;

        public SolidLine() { }

        public SolidLine(float lineWidth) { this.lineWidth = lineWidth; }

        public virtual float GetLineWidth() => lineWidth;
        public virtual void SetLineWidth(float lineWidth) => this.lineWidth = lineWidth;
        public virtual Color GetColor() => color;
        public virtual void SetColor(Color color) => this.color = color;
    }
}

namespace iText.IO.Image
{
    /// <summary>Decoded image bytes (JPEG, PNG, GIF, BMP, TIFF — whatever iTextSharp reads).</summary>
    public class ImageData
    {
        internal byte[] Bytes { get; }
        internal float Width { get; }
        internal float Height { get; }

        internal ImageData(byte[] bytes, S.Image probe)
        {
            Bytes = bytes;
            Width = probe.Width;
            Height = probe.Height;
        }

        public virtual float GetWidth() => Width;
        public virtual float GetHeight() => Height;

        internal S.Image ToSharp() => S.Image.GetInstance(Bytes);
    }

    public static class ImageDataFactory
    {
        /// <summary>Reads the image; throws when the bytes are not an image format it knows.</summary>
        public static ImageData Create(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) throw new ArgumentException("Image data is empty.", nameof(bytes));
            return new ImageData(bytes, S.Image.GetInstance(bytes));
        }

        public static ImageData Create(string filename) => Create(File.ReadAllBytes(filename));

        /// <summary>
        /// Only file URIs are read in this stub and other URLs, such as http ones, throw
        /// NotSupportedException. iText 7 also fetches those.
        /// </summary>
        public static ImageData Create(Uri url) => Create(url.IsFile ? File.ReadAllBytes(url.LocalPath) : throw new NotSupportedException("Only file URLs are read: " + url));
    }
}
