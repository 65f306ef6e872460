/*
 * Extension methods that turn report model objects into iTextSharp layout elements. One builds a
 * scaled image, one builds a cell, and one builds a table with set column widths. Each method
 * reads one model and returns a new element, and no state is shared between calls.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using MelveLin.Utils;
using MelveLin.Infra.Utils;
using Image = iTextSharp.text.Image;
using MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech.Pdf;

namespace MelveLin.Geral.Compartilhado.Relatórios.Bematech.Modulo
{
    public static class PdfModulo
    {
        public static Image PdfImageCell(this PdfCellImageModel dataImage)
        {
            // A null logo falls back to Images.LogoEmBranco. The result of
            // FuncoesGerais.PreparaImagemPDF is then given its border and scaled.
            var imageEmpresa = FuncoesGerais.PreparaImagemPDF(dataImage.LogoMarcaImage ?? Images.LogoEmBranco);
            imageEmpresa.Border = dataImage.BorderImage;
            // ScaleAbsolute stretches the image to exactly this width and height, without keeping
            // the aspect ratio.
            imageEmpresa.ScaleAbsolute(dataImage.WidthImage, dataImage.HeightImage);

            return imageEmpresa;
        }

        public static PdfPCell PdfCell(this PdfCellModel dataCell)
        {
            PdfPCell cell = null;
            // Content precedence is a paragraph first, then LogoCell. With neither, the cell is
            // created empty.
            if (dataCell.Paragrafo == null)
            {
                if (dataCell.LogoCell != null)
                {
                    cell = new PdfPCell(dataCell.LogoCell);
                }
                else
                {
                    cell = new PdfPCell();
                }
            }
            else
            {
                cell = new PdfPCell(dataCell.Paragrafo);
            }

            // Each optional setting below is applied only when it has a value, so unset ones keep
            // iTextSharp's defaults. Widths and height are cast to float because PdfPCell takes
            // float sizes.
            if (dataCell.Colspan.HasValue)
            {
                cell.Colspan = dataCell.Colspan.Value;
            }

            if (dataCell.Border.HasValue)
            {
                cell.Border = dataCell.Border.Value;
            }

            if (dataCell.HorizontalAlignment.HasValue)
            {
                cell.HorizontalAlignment = dataCell.HorizontalAlignment.Value;
            }

            if (dataCell.BorderWidth.HasValue)
            {
                cell.BorderWidth = (float)dataCell.BorderWidth.Value;
            }

            if (dataCell.BorderWidthTop.HasValue)
            {
                cell.BorderWidthTop = (float)dataCell.BorderWidthTop.Value;
            }

            if (dataCell.BorderWidthBottom.HasValue)
            {
                cell.BorderWidthBottom = (float)dataCell.BorderWidthBottom.Value;
            }

            if (dataCell.BorderWidthLeft.HasValue)
            {
                cell.BorderWidthLeft = (float)dataCell.BorderWidthLeft.Value;
            }

            if (dataCell.BorderWidthRight.HasValue)
            {
                cell.BorderWidthRight = (float)dataCell.BorderWidthRight.Value;
            }

            if (dataCell.FixedHeight.HasValue)
            {
                cell.FixedHeight = (float)dataCell.FixedHeight.Value;
            }

            if (dataCell.VerticalAlignment.HasValue)
            {
                cell.VerticalAlignment = dataCell.VerticalAlignment.Value;
            }

            return cell;
        }

        public static PdfPTable PdfPTable(this PdfPTableModel dataTablet)
        {
            // NumCollumn fixes the column count, so the array given to SetWidths must have the
            // same number of entries.
            PdfPTable table = new PdfPTable(dataTablet.NumCollumn);
            table.HorizontalAlignment = dataTablet.HorizontalAlignment;
            table.LockedWidth = dataTablet.LockedWidth;
            // In iTextSharp, TotalWidth fixes the table's absolute width only when LockedWidth is
            // true.
            table.TotalWidth = dataTablet.TotalWidth;
            table.LockedWidth = dataTablet.LockedWidth;
            table.SetWidths(dataTablet.TamanhoLinhaSemMargens);

            return table;
        }
    }
}
