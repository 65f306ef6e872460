/*
 * Adds a borderless 7-point text cell to an iText table, optionally bold and spanning rows or
 * columns, as a shared layout helper for this report.
 */
using iText.Layout.Element;
using iText.Layout.Properties;
using MelveLin.Fabrica.Selrozo.Relatorios;
using iText.Kernel.Pdf;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.CRM.Compartilhado
{
    public partial class PropostaCompraVeiculoReport : Report
    {
        /// <summary>
        /// SetBold's result is reassigned, keeping the fluent style; table only receives AddCell.
        /// </summary>
        private static void AddCellTable(ref Table table, string texto, TextAlignment textAli = TextAlignment.LEFT, int rowspan = 1,
            int colspan = 1, bool bold = false)
        {
            Cell celula = new Cell(rowspan, colspan).Add(new Paragraph(texto)).SetFontSize(7)
                .SetTextAlignment(textAli).SetBorder(iText.Layout.Borders.Border.NO_BORDER);

            if (bold)
            {
                celula = celula.SetBold();
            }

            table.AddCell(celula);
        }
    }
}
