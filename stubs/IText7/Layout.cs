// Stand-in for iText 7's layout module (itext7 for .NET: iText.Layout, iText.Layout.Element,
// iText.Layout.Borders, iText.Layout.Properties), which no registry reachable here serves.
// Only the members the project calls. Elements keep their properties (font size, bold, colours,
// alignment, borders, widths, spans...) and, when added to a Document or Canvas, are turned into
// iTextSharp.LGPLv2.Core elements (Paragraph, PdfPTable/PdfPCell, Image, LineSeparator) that really
// lay out and write the PDF. Font size, bold, italic, underline, colour and text alignment are
// inherited from the enclosing cell/table/document as in iText 7.
using System;
using System.Collections.Generic;
using iText.IO.Image;
using iText.Kernel.Colors;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas.Draw;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;
using S = iTextSharp.text;
using SP = iTextSharp.text.pdf;

namespace iText.Layout.Properties
{
    public enum TextAlignment { LEFT, RIGHT, CENTER, JUSTIFIED, JUSTIFIED_ALL }

    public enum VerticalAlignment { TOP, MIDDLE, BOTTOM }

    public enum HorizontalAlignment { LEFT, RIGHT, CENTER }

    public enum AreaBreakType { NEXT_AREA, NEXT_PAGE, LAST_PAGE }

    /// <summary>A length in points or percent.</summary>
    public class UnitValue
    {
        public const int POINT = 1;
        public const int PERCENT = 2;

        protected int unitType;
        protected float value;

        public UnitValue(int unitType, float value)
        {
            this.unitType = unitType;
            this.value = value;
        }

        public static UnitValue CreatePointValue(float value) => new UnitValue(POINT, value);
        public static UnitValue CreatePercentValue(float value) => new UnitValue(PERCENT, value);

        public static UnitValue[] CreatePercentArray(float[] values)
        {
            float total = 0;
            foreach (var v in values) total += v;
            var result = new UnitValue[values.Length];
            for (int i = 0; i < values.Length; i++) result[i] = CreatePercentValue(total == 0 ? 0 : values[i] * 100 / total);
            return result;
        }

        public virtual float GetValue() => value;
        public virtual void SetValue(float value) => this.value = value;
        public virtual int GetUnitType() => unitType;
        public virtual bool IsPercentValue() => unitType == PERCENT;
        public virtual bool IsPointValue() => unitType == POINT;
    }
}

namespace iText.Layout.Borders
{
    /// <summary>A border; null (NO_BORDER) means none.</summary>
    public abstract class Border
    {
        public static readonly Border NO_BORDER = null;

        protected float width;
        protected Color color;

        protected Border(float width) : this(ColorConstants.BLACK, width) { }

        protected Border(Color color, float width)
        {
            this.color = color;
            this.width = width;
        }

        public virtual float GetWidth() => width;
        public virtual Color GetColor() => color;
    }

    public class SolidBorder : Border
    {
        public SolidBorder(float width) : base(width) { }
        public SolidBorder(Color color, float width) : base(color, width) { }
    }
}

namespace iText.Layout.Element
{
    public interface IElement { }

    public interface IBlockElement : IElement { }

    public interface ILeafElement : IElement { }

    /// <summary>Properties shared by all elements; setters return the element itself for chaining.</summary>
    public abstract class ElementPropertyContainer<T> : IElement where T : class
    {
        internal float? fontSize;
        internal bool? bold, italic, underline;
        internal Color fontColor, backgroundColor;
        internal TextAlignment? textAlignment;
        internal VerticalAlignment? verticalAlignment;
        internal HorizontalAlignment? horizontalAlignment;
        internal bool borderSet, topSet, rightSet, bottomSet, leftSet;
        internal Border border, borderTop, borderRight, borderBottom, borderLeft;
        internal UnitValue width;
        internal float? height;
        internal float? marginTop, marginRight, marginBottom, marginLeft;
        internal float? paddingTop, paddingRight, paddingBottom, paddingLeft;
        internal int? fixedPage;
        internal float? fixedLeft, fixedBottom;
        internal float relLeft, relTop;

        private T Self => this as T;

        public virtual T SetFontSize(float size) { fontSize = size; return Self; }
        public virtual T SetBold() { bold = true; return Self; }
        public virtual T SetItalic() { italic = true; return Self; }
        public virtual T SetUnderline() { underline = true; return Self; }
        public virtual T SetFontColor(Color color) { fontColor = color; return Self; }
        public virtual T SetBackgroundColor(Color color) { backgroundColor = color; return Self; }
        public virtual T SetTextAlignment(TextAlignment alignment) { textAlignment = alignment; return Self; }
        public virtual T SetVerticalAlignment(VerticalAlignment alignment) { verticalAlignment = alignment; return Self; }
        public virtual T SetHorizontalAlignment(HorizontalAlignment alignment) { horizontalAlignment = alignment; return Self; }
        public virtual T SetBorder(Border b) { borderSet = true; border = b; return Self; }
        public virtual T SetBorderTop(Border b) { topSet = true; borderTop = b; return Self; }
        public virtual T SetBorderRight(Border b) { rightSet = true; borderRight = b; return Self; }
        public virtual T SetBorderBottom(Border b) { bottomSet = true; borderBottom = b; return Self; }
        public virtual T SetBorderLeft(Border b) { leftSet = true; borderLeft = b; return Self; }
        public virtual T SetWidth(float points) { width = UnitValue.CreatePointValue(points); return Self; }
        public virtual T SetWidth(UnitValue value) { width = value; return Self; }
        public virtual T SetHeight(float points) { height = points; return Self; }
        public virtual T SetMargin(float m) { marginTop = marginRight = marginBottom = marginLeft = m; return Self; }
        public virtual T SetMargins(float top, float right, float bottom, float left)
        {
            marginTop = top; marginRight = right; marginBottom = bottom; marginLeft = left; return Self;
        }
        public virtual T SetMarginTop(float m) { marginTop = m; return Self; }
        public virtual T SetMarginBottom(float m) { marginBottom = m; return Self; }
        public virtual T SetMarginLeft(float m) { marginLeft = m; return Self; }
        public virtual T SetMarginRight(float m) { marginRight = m; return Self; }
        public virtual T SetPadding(float p) { paddingTop = paddingRight = paddingBottom = paddingLeft = p; return Self; }
        public virtual T SetPaddingTop(float p) { paddingTop = p; return Self; }
        public virtual T SetPaddingBottom(float p) { paddingBottom = p; return Self; }
        public virtual T SetPaddingLeft(float p) { paddingLeft = p; return Self; }
        public virtual T SetPaddingRight(float p) { paddingRight = p; return Self; }

        /// <summary>Places the element at (left, bottom) on the given page, outside the flow.</summary>
        public virtual T SetFixedPosition(int pageNumber, float left, float bottom, float width = float.NaN)
        {
            // Only Image reads the fixed position. A paragraph, table or line given one is still
            // laid out in the flow here, unlike iText 7. pageNumber is stored but not read by any
            // code in this stub, so a fixed image goes on the current page.
            fixedPage = pageNumber; fixedLeft = left; fixedBottom = bottom;
            if (!float.IsNaN(width)) this.width = UnitValue.CreatePointValue(width);
            return Self;
        }

        public virtual T SetFixedPosition(float left, float bottom, float width)
        {
            fixedPage = null; fixedLeft = left; fixedBottom = bottom;
            this.width = UnitValue.CreatePointValue(width);
            return Self;
        }

        /// <summary>Shifts the element from its place in the flow; it keeps its room in the flow.</summary>
        public virtual T SetRelativePosition(float left, float top, float right, float bottom)
        {
            // Only relLeft is used later, as extra left indentation of paragraphs and images.
            // relTop is stored but never read, so the vertical shift that iText 7 applies has no
            // effect in this stub.
            relLeft = left - right; relTop = top - bottom; return Self;
        }

        internal Style Inherit(Style parent) => new Style
        {
            FontSize = fontSize ?? parent.FontSize,
            Bold = bold ?? parent.Bold,
            Italic = italic ?? parent.Italic,
            Underline = underline ?? parent.Underline,
            FontColor = fontColor ?? parent.FontColor,
            TextAlignment = textAlignment ?? parent.TextAlignment,
        };
    }

    /// <summary>The inherited text properties while converting.</summary>
    internal sealed class Style
    {
        public float FontSize = 12;
        public bool Bold, Italic, Underline;
        public Color FontColor;
        public TextAlignment? TextAlignment;

        public S.Font Font()
        {
            int style = S.Font.NORMAL;
            if (Bold) style |= S.Font.BOLD;
            if (Italic) style |= S.Font.ITALIC;
            if (Underline) style |= S.Font.UNDERLINE;
            return new S.Font(S.Font.HELVETICA, FontSize, style, FontColor?.ToSharpColor() ?? new S.BaseColor(0, 0, 0));
        }

        public static int Align(TextAlignment? a) => a switch
        {
            Properties.TextAlignment.CENTER => S.Element.ALIGN_CENTER,
            Properties.TextAlignment.RIGHT => S.Element.ALIGN_RIGHT,
            Properties.TextAlignment.JUSTIFIED => S.Element.ALIGN_JUSTIFIED,
            Properties.TextAlignment.JUSTIFIED_ALL => S.Element.ALIGN_JUSTIFIED_ALL,
            _ => S.Element.ALIGN_LEFT,
        };
    }

    internal static class ColorExtensions
    {
        public static S.BaseColor ToSharpColor(this Color c)
        {
            var v = c.GetColorValue();
            return v.Length >= 3 ? new S.BaseColor(v[0], v[1], v[2]) : new S.BaseColor(v[0], v[0], v[0]);
        }
    }

    public abstract class BlockElement<T> : ElementPropertyContainer<T>, IBlockElement where T : class
    {
        internal abstract S.IElement ToSharp(Style parent, PdfDocument pdf);
    }

    /// <summary>A run of text inside a paragraph.</summary>
    public class Text : ElementPropertyContainer<Text>, ILeafElement
    {
        private readonly string text;

        public Text(string text) { this.text = text ?? string.Empty; }

        public virtual string GetText() => text;

        internal S.Chunk ToSharp(Style parent)
        {
            var st = Inherit(parent);
            var chunk = new S.Chunk(text, st.Font());
            if (backgroundColor != null) chunk.SetBackground(backgroundColor.ToSharpColor());
            return chunk;
        }
    }

    public class Paragraph : BlockElement<Paragraph>
    {
        private readonly List<IElement> children = new List<IElement>();

        public Paragraph() { }

        public Paragraph(string text) { if (text != null) children.Add(new Text(text)); }

        public Paragraph(Text text) { children.Add(text); }

        public virtual Paragraph Add(string text) { children.Add(new Text(text)); return this; }
        public virtual Paragraph Add(ILeafElement element) { children.Add(element); return this; }
        public virtual Paragraph Add(IBlockElement element) { children.Add(element); return this; }

        internal override S.IElement ToSharp(Style parent, PdfDocument pdf)
        {
            var st = Inherit(parent);
            // The paragraph's background colour, borders, width, height and fixed position are not
            // carried over, unlike iText 7. On each side, margin and padding are added together
            // into iTextSharp spacing or indentation.
            var p = new S.Paragraph { Font = st.Font(), Alignment = Style.Align(st.TextAlignment) };
            p.SetLeading(0, 1.2f);
            p.SpacingBefore = (marginTop ?? 0) + (paddingTop ?? 0);
            p.SpacingAfter = (marginBottom ?? 0) + (paddingBottom ?? 0);
            p.IndentationLeft = (marginLeft ?? 0) + (paddingLeft ?? 0) + relLeft;
            p.IndentationRight = (marginRight ?? 0) + (paddingRight ?? 0);
            foreach (var child in children)
            {
                // Only text, image, paragraph and table children are converted. Any other child,
                // such as a LineSeparator, is dropped without an error, where iText 7 would lay it
                // out.
                switch (child)
                {
                    case Text t: p.Add(t.ToSharp(st)); break;
                    case Image img: p.Add(new S.Chunk(img.ToSharp(), 0, 0, true)); break;
                    case Paragraph bp: p.Add(bp.ToSharp(st, pdf)); break;
                    case Table tb: p.Add(tb.ToSharp(st, pdf)); break;
                }
            }
            // an empty paragraph in iText 7 still takes one line
            if (children.Count == 0) p.Add(new S.Chunk(" ", st.Font()));
            return p;
        }
    }

    public class Cell : BlockElement<Cell>
    {
        private readonly int rowspan, colspan;
        private readonly List<IElement> children = new List<IElement>();

        public Cell() : this(1, 1) { }

        public Cell(int rowspan, int colspan)
        {
            this.rowspan = Math.Max(1, rowspan);
            this.colspan = Math.Max(1, colspan);
        }

        public virtual int GetRowspan() => rowspan;
        public virtual int GetColspan() => colspan;

        public virtual Cell Add(IBlockElement element) { children.Add(element); return this; }
        public virtual Cell Add(Image element) { children.Add(element); return this; }

        internal override S.IElement ToSharp(Style parent, PdfDocument pdf) => ToCell(parent, pdf);

        internal SP.PdfPCell ToCell(Style parent, PdfDocument pdf)
        {
            var st = Inherit(parent);
            var c = new SP.PdfPCell { Colspan = colspan, Rowspan = rowspan };
            c.Padding = 2;
            if (paddingTop.HasValue) c.PaddingTop = paddingTop.Value;
            if (paddingBottom.HasValue) c.PaddingBottom = paddingBottom.Value;
            if (paddingLeft.HasValue) c.PaddingLeft = paddingLeft.Value;
            if (paddingRight.HasValue) c.PaddingRight = paddingRight.Value;
            if (backgroundColor != null) c.BackgroundColor = backgroundColor.ToSharpColor();
            if (height.HasValue) c.FixedHeight = height.Value;
            c.VerticalAlignment = verticalAlignment switch
            {
                Properties.VerticalAlignment.MIDDLE => S.Element.ALIGN_MIDDLE,
                Properties.VerticalAlignment.BOTTOM => S.Element.ALIGN_BOTTOM,
                _ => S.Element.ALIGN_TOP,
            };
            ApplyBorders(c);
            foreach (var child in children)
            {
                switch (child)
                {
                    case Image img:
                        var si = img.ToSharp();
                        si.Alignment = img.horizontalAlignment.HasValue ? ImageAlign(img.horizontalAlignment) : Style.Align(st.TextAlignment);
                        c.AddElement(si);
                        break;
                    case Paragraph p: c.AddElement(p.ToSharp(st, pdf)); break;
                    case Table t: c.AddElement(t.ToSharp(st, pdf)); break;
                    case LineSeparator l: c.AddElement(l.ToSharp(st, pdf)); break;
                    case Cell inner: c.AddElement(inner.ToSharp(st, pdf)); break;
                }
            }
            return c;
        }

        internal static int ImageAlign(HorizontalAlignment? a) => a switch
        {
            Properties.HorizontalAlignment.CENTER => S.Element.ALIGN_CENTER,
            Properties.HorizontalAlignment.RIGHT => S.Element.ALIGN_RIGHT,
            _ => S.Element.ALIGN_LEFT,
        };

        private void ApplyBorders(SP.PdfPCell c)
        {
            // iText 7 cells have a 0.5pt black border unless told otherwise
            Border all = borderSet ? border : new SolidBorder(0.5f);
            Border top = topSet ? borderTop : all;
            Border right = rightSet ? borderRight : all;
            Border bottom = bottomSet ? borderBottom : all;
            Border left = leftSet ? borderLeft : all;
            int sides = S.Rectangle.NO_BORDER;
            if (top != null) { sides |= S.Rectangle.TOP_BORDER; c.BorderWidthTop = top.GetWidth(); c.BorderColorTop = top.GetColor()?.ToSharpColor(); }
            if (right != null) { sides |= S.Rectangle.RIGHT_BORDER; c.BorderWidthRight = right.GetWidth(); c.BorderColorRight = right.GetColor()?.ToSharpColor(); }
            if (bottom != null) { sides |= S.Rectangle.BOTTOM_BORDER; c.BorderWidthBottom = bottom.GetWidth(); c.BorderColorBottom = bottom.GetColor()?.ToSharpColor(); }
            if (left != null) { sides |= S.Rectangle.LEFT_BORDER; c.BorderWidthLeft = left.GetWidth(); c.BorderColorLeft = left.GetColor()?.ToSharpColor(); }
            c.Border = sides;
        }
    }

    public class Table : BlockElement<Table>
    {
        private readonly float[] columnWidths;
        private readonly bool percentColumns;
        private readonly List<Cell> cells = new List<Cell>();
        private bool allAvailableWidth;

        public Table(int numColumns) : this(numColumns, false) { }

        /// <summary>Equal columns; largeTable only matters to iText 7's memory use.</summary>
        public Table(int numColumns, bool largeTable)
        {
            if (numColumns <= 0) throw new ArgumentOutOfRangeException(nameof(numColumns));
            columnWidths = new float[numColumns];
            for (int i = 0; i < numColumns; i++) columnWidths[i] = 1;
            percentColumns = true;
            width = UnitValue.CreatePercentValue(100);
        }

        /// <summary>Columns with the given widths in points (relative when the table is widened).</summary>
        public Table(float[] pointColumnWidths) : this(pointColumnWidths, false) { }

        public Table(float[] pointColumnWidths, bool largeTable)
        {
            if (pointColumnWidths == null || pointColumnWidths.Length == 0) throw new ArgumentException("No columns.", nameof(pointColumnWidths));
            columnWidths = (float[])pointColumnWidths.Clone();
        }

        public Table(UnitValue[] columnWidths) : this(columnWidths, false) { }

        public Table(UnitValue[] columnWidths, bool largeTable)
        {
            this.columnWidths = new float[columnWidths.Length];
            // Point and percent values alike become relative weights of a table stretched to 100%
            // width, so point widths of 100 and 200 give a 1:2 split of the full width. iText 7
            // keeps point columns at their point width. A null entry counts as weight 1.
            for (int i = 0; i < columnWidths.Length; i++) this.columnWidths[i] = columnWidths[i]?.GetValue() ?? 1;
            percentColumns = true;
            width = UnitValue.CreatePercentValue(100);
        }

        public virtual int GetNumberOfColumns() => columnWidths.Length;

        public virtual Table AddCell(Cell cell) { cells.Add(cell); return this; }
        public virtual Table AddCell(string content) => AddCell(new Cell().Add(new Paragraph(content)));
        public virtual Table AddCell(IBlockElement element) => AddCell(element as Cell ?? new Cell().Add(element));
        public virtual Table AddCell(Image image) => AddCell(new Cell().Add(image));

        public virtual Table UseAllAvailableWidth() { allAvailableWidth = true; width = UnitValue.CreatePercentValue(100); return this; }

        /// <summary>Nothing to flush: the whole table is laid out when added.</summary>
        public virtual void Complete() { }
        public virtual void Flush() { }

        internal override S.IElement ToSharp(Style parent, PdfDocument pdf) => ToTable(parent, pdf, null);

        internal SP.PdfPTable ToTable(Style parent, PdfDocument pdf, float? totalWidth)
        {
            var st = Inherit(parent);
            var t = new SP.PdfPTable(columnWidths.Length);
            t.SetWidths(columnWidths);
            if (totalWidth.HasValue)
            {
                t.TotalWidth = totalWidth.Value;
                t.LockedWidth = true;
            }
            else if (width != null && width.IsPointValue())
            {
                t.TotalWidth = width.GetValue();
                t.LockedWidth = true;
            }
            else if (width != null || allAvailableWidth || percentColumns)
            {
                t.WidthPercentage = width?.GetValue() ?? 100;
            }
            else
            {
                float sum = 0;
                foreach (var w in columnWidths) sum += w;
                t.TotalWidth = sum;
                t.LockedWidth = true;
            }
            // The table's own borders, paddings, height and left and right margins are not carried
            // over, unlike iText 7. Only its top and bottom margins become spacing.
            t.HorizontalAlignment = horizontalAlignment.HasValue ? Cell.ImageAlign(horizontalAlignment) : S.Element.ALIGN_LEFT;
            t.SpacingBefore = marginTop ?? 0;
            t.SpacingAfter = marginBottom ?? 0;
            foreach (var cell in cells)
            {
                var c = cell.ToCell(st, pdf);
                if (cell.backgroundColor == null && backgroundColor != null) c.BackgroundColor = backgroundColor.ToSharpColor();
                t.AddCell(c);
            }
            t.CompleteRow();
            return t;
        }
    }

    public class Image : ElementPropertyContainer<Image>, ILeafElement, IBlockElement
    {
        private readonly ImageData data;
        private float? scaledWidth, scaledHeight;

        public Image(ImageData data) { this.data = data ?? throw new ArgumentNullException(nameof(data)); }

        public Image(ImageData data, float left, float bottom) : this(data)
        {
            fixedLeft = left; fixedBottom = bottom;
        }

        public virtual Image ScaleAbsolute(float width, float height)
        {
            scaledWidth = width; scaledHeight = height; return this;
        }

        public virtual Image ScaleToFit(float width, float height)
        {
            float ratio = Math.Min(width / data.GetWidth(), height / data.GetHeight());
            return ScaleAbsolute(data.GetWidth() * ratio, data.GetHeight() * ratio);
        }

        public virtual float GetImageWidth() => data.GetWidth();
        public virtual float GetImageHeight() => data.GetHeight();

        internal S.Image ToSharp()
        {
            var img = data.ToSharp();
            float w = scaledWidth ?? (width != null && width.IsPointValue() ? width.GetValue() : data.GetWidth());
            float h = scaledHeight ?? height ?? (scaledWidth == null && width != null && width.IsPointValue() && height == null
                ? data.GetHeight() * w / data.GetWidth()
                : data.GetHeight());
            img.ScaleAbsolute(w, h);
            img.Alignment = horizontalAlignment.HasValue ? Cell.ImageAlign(horizontalAlignment) : S.Element.ALIGN_LEFT;
            img.IndentationLeft = relLeft + (marginLeft ?? 0);
            if (fixedLeft.HasValue) img.SetAbsolutePosition(fixedLeft.Value, fixedBottom ?? 0);
            return img;
        }

        internal bool IsFixed => fixedLeft.HasValue;
        internal int? FixedPage => fixedPage;
    }

    public class AreaBreak : ElementPropertyContainer<AreaBreak>, IBlockElement
    {
        private readonly AreaBreakType type;

        public AreaBreak() : this(AreaBreakType.NEXT_AREA) { }

        public AreaBreak(AreaBreakType type) { this.type = type; }

        public virtual AreaBreakType GetAreaType() => type;
    }

    /// <summary>A horizontal rule across the available width.</summary>
    public class LineSeparator : BlockElement<LineSeparator>
    {
        private readonly ILineDrawer drawer;

        public LineSeparator(ILineDrawer lineDrawer) { drawer = lineDrawer; }

        internal override S.IElement ToSharp(Style parent, PdfDocument pdf)
        {
            var line = new iTextSharp.text.pdf.draw.LineSeparator(
                drawer?.GetLineWidth() ?? 1, width != null && width.IsPercentValue() ? width.GetValue() : 100,
                (drawer?.GetColor() ?? ColorConstants.BLACK).ToSharpColor(), S.Element.ALIGN_CENTER, 0);
            var p = new S.Paragraph(new S.Chunk(line));
            p.SpacingBefore = marginTop ?? 0;
            p.SpacingAfter = marginBottom ?? 0;
            return p;
        }
    }
}

namespace iText.Layout
{
    /// <summary>Lays elements out page after page on a PdfDocument.</summary>
    public class Document : IDisposable
    {
        protected readonly PdfDocument pdfDocument;
        private readonly Style style = new Style();

        public Document(PdfDocument pdfDoc) : this(pdfDoc, pdfDoc.GetDefaultPageSize()) { }

        public Document(PdfDocument pdfDoc, PageSize pageSize)
        {
            pdfDocument = pdfDoc ?? throw new ArgumentNullException(nameof(pdfDoc));
            pdfDoc.SetDefaultPageSize(pageSize);
        }

        public virtual PdfDocument GetPdfDocument() => pdfDocument;

        public virtual void SetMargins(float topMargin, float rightMargin, float bottomMargin, float leftMargin) =>
            pdfDocument.SetMargins(topMargin, rightMargin, bottomMargin, leftMargin);

        public virtual void SetTopMargin(float m) { var x = pdfDocument.GetMargins(); SetMargins(m, x[1], x[2], x[3]); }
        public virtual void SetRightMargin(float m) { var x = pdfDocument.GetMargins(); SetMargins(x[0], m, x[2], x[3]); }
        public virtual void SetBottomMargin(float m) { var x = pdfDocument.GetMargins(); SetMargins(x[0], x[1], m, x[3]); }
        public virtual void SetLeftMargin(float m) { var x = pdfDocument.GetMargins(); SetMargins(x[0], x[1], x[2], m); }

        public virtual float GetTopMargin() => pdfDocument.GetMargins()[0];
        public virtual float GetRightMargin() => pdfDocument.GetMargins()[1];
        public virtual float GetBottomMargin() => pdfDocument.GetMargins()[2];
        public virtual float GetLeftMargin() => pdfDocument.GetMargins()[3];

        public virtual Document SetFontSize(float size) { style.FontSize = size; return this; }

        public virtual Document Add(IBlockElement element)
        {
            switch (element)
            {
                case Image img: return Add(img);
                case AreaBreak br: return Add(br);
                case Paragraph p: pdfDocument.SharpDocument.Add(p.ToSharp(style, pdfDocument)); break;
                case Table t: pdfDocument.SharpDocument.Add(t.ToSharp(style, pdfDocument)); break;
                case Cell c: pdfDocument.SharpDocument.Add(c.ToSharp(style, pdfDocument)); break;
                case LineSeparator l: pdfDocument.SharpDocument.Add(l.ToSharp(style, pdfDocument)); break;
                default: throw new NotSupportedException("Element not handled: " + element?.GetType().Name);
            }
            return this;
        }

        /// <summary>In the flow, or at its fixed position (on the current page).</summary>
        public virtual Document Add(Image image)
        {
            var img = image.ToSharp();
            if (image.IsFixed)
            {
                pdfDocument.SharpWriter.DirectContent.AddImage(img);
                pdfDocument.SharpWriter.PageEmpty = false;
            }
            else
            {
                pdfDocument.SharpDocument.Add(img);
            }
            return this;
        }

        /// <summary>
        /// The break type is ignored, so every AreaBreak starts a new page. That includes
        /// LAST_PAGE, which in iText 7 moves to the document's last page. Marking the page used
        /// first makes iTextSharp start the new page even when the current one is empty.
        /// </summary>
        public virtual Document Add(AreaBreak areaBreak)
        {
            var doc = pdfDocument.SharpDocument;
            pdfDocument.SharpWriter.PageEmpty = false;
            doc.NewPage();
            return this;
        }

        /// <summary>Finishes the document and the PDF under it.</summary>
        public virtual void Close() => pdfDocument.Close();

        public void Dispose() => Close();
    }

    /// <summary>Lays elements into a fixed rectangle of a page (used for headers and footers).</summary>
    public class Canvas : IDisposable
    {
        private readonly PdfPage page;
        private readonly Rectangle rootArea;
        private readonly Style style = new Style();

        public Canvas(PdfPage page, Rectangle rootArea)
        {
            this.page = page;
            this.rootArea = rootArea;
        }

        public virtual Canvas Add(IBlockElement element)
        {
            var pdf = page.GetDocument();
            var cb = pdf.SharpWriter.DirectContent;
            // Every element is placed from the top of the root area, so a second Add draws over
            // the first instead of below it as in iText 7. Drawing goes to the writer's current
            // page, whichever page was given.
            float top = rootArea.GetY() + rootArea.GetHeight();
            switch (element)
            {
                case Table t:
                    // The table is forced to the full width of the root area, whatever width it
                    // was given.
                    var table = t.ToTable(style, pdf, rootArea.GetWidth());
                    table.WriteSelectedRows(0, -1, rootArea.GetX(), top, cb);
                    break;
                case Image img:
                    var si = img.ToSharp();
                    if (!img.IsFixed) si.SetAbsolutePosition(rootArea.GetX(), top - si.ScaledHeight);
                    cb.AddImage(si);
                    break;
                case BlockElement<Paragraph> p:
                    var ct = new SP.ColumnText(cb);
                    ct.SetSimpleColumn(rootArea.GetX(), rootArea.GetY(), rootArea.GetX() + rootArea.GetWidth(), top);
                    ct.AddElement(p.ToSharp(style, pdf));
                    ct.Go();
                    break;
                // Only tables, images and paragraphs are handled here; a LineSeparator or Cell
                // throws, though iText 7's Canvas lays them out.
                default:
                    throw new NotSupportedException("Element not handled: " + element?.GetType().Name);
            }
            return this;
        }

        public virtual void Close() { }

        public void Dispose() => Close();
    }
}
