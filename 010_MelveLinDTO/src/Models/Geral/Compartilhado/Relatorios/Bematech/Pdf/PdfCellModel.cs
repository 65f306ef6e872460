/*
 * Describes one iTextSharp table cell: a Paragraph or an Image for content plus border, alignment,
 * span and height settings.
 */
using iTextSharp.text;

namespace MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech.Pdf
{
    public class PdfCellModel
    {
        public Paragraph Paragrafo { get; set; }
        /// <summary>
        /// Every setting is nullable, so a setting left unset can be told apart from an explicit
        /// zero width, alignment or span.
        /// </summary>
        public int? Border { get; set; }
        public int? HorizontalAlignment { get; set; }
        public int? Colspan { get; set; }
        public float? FixedHeight { get; set; }
        public float? BorderWidthTop { get; set; }
        public float? BorderWidthBottom { get; set; }
        public float? BorderWidthLeft { get; set; }
        public float? BorderWidthRight { get; set; }
        public float? BorderWidth { get; set; }
        public int? VerticalAlignment { get; set; }
        public Image LogoCell { get; set; }
    }
}
