/*
 * Builds an A4 PDF report for one counter service record (atendimento) and returns its bytes.
 * GeraRelatorioAtendimentos looks up the record through the consulta module and raises code 412
 * when nothing matches. It hands the header data to a page-event object, then adds these blocks in
 * order: a column header, a rule, one row per item, a rule, the summed total and, if any exist,
 * the payment conditions. Each private Formata method returns one table that is sized to the page
 * body. One NumberFormatInfo instance is shared across the whole run, and the item-row method
 * changes its decimal digits while it works.
 */
using System;
using System.Globalization;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Pecas.Modulos;

namespace MelveLin.Pecas.Relatorios
{
    /// <summary>
    /// Holds no state between calls apart from the FAIL constant, because each call creates its own
    /// modules, stream and document.
    /// </summary>
    public class PecConsultaDetalhesAtendimentoRelatorio
    {
        #region CONSTANTS

        /// <summary>
        /// Message used for every exception that is wrapped in the catch block of
        /// GeraRelatorioAtendimentos.
        /// </summary>
        private const string FAIL = "Falha ao gerar relatório";

        #endregion

        #region [Public region]

        /// <summary>
        /// Gera relatório com os detalhes do atendimento
        /// </summary>
        /// <param name="filtro"> Parametros determinados para relatorio</param>
        public byte[] GeraRelatorioAtendimentos(FiltroConsultaAtendimentoBalcaoModel filtro, long contato, int usuario, DateTime? dataProcessamento = null)
        {
            // The three name lookups run before the query, so a failure in them occurs outside the
            // try block and is never wrapped with FAIL.
            GerRevendaModulo revendaModulo = new GerRevendaModulo();
            // Uses a fixed revenda of 1. The result is used in the not-found message and is passed
            // to the page events.
            string nomeMatriz = revendaModulo.RetornaRazaoSocial(filtro.Empresa, 1);
            string nomeFilial = revendaModulo.RetornaRazaoSocial(filtro.Empresa, filtro.Revenda);
            string nomeUsuarioRelatorio = UsuariosModulo.BuscaNomeDoUsuario(usuario);

            PecConsultaAtendimentoBalcaoModulo modulo = new PecConsultaAtendimentoBalcaoModulo();

            filtro.Contato = contato;
            filtro.TodosAtendimentosParaAutorizar = false;

            var consultaAtendimento = modulo.GetConsultaAtendimentoBalcao(filtro, dataProcessamento, true);

            if (consultaAtendimento == null || consultaAtendimento.Count == 0)
            {
                // No match for the filter raises a BeltaroException with code 412 before any PDF
                // is started, so callers never get an empty document.
                throw new BeltaroException($"Contato n° {contato} não foi localizado em {nomeMatriz} ({filtro.Empresa}.{filtro.Revenda} para as condições do filtro)", 
                                        "", 
                                        null, 
                                        412);
            }
            // Only the first record returned by the query is reported, and any further matches are
            // ignored.
            var atendimento = consultaAtendimento[0];

            // Formats with a comma as the decimal mark and a dot as the group mark, using groups
            // of three. For example, 1234567.5 with "N" becomes "1.234.567,50".
            var numberFormat = new NumberFormatInfo();
            numberFormat.NumberDecimalSeparator = ",";
            numberFormat.NumberGroupSeparator = ".";
            numberFormat.NumberDecimalDigits = 2;
            // This instance is not read-only, which lets FormataLinhaDetalhesAtendimento change
            // NumberDecimalDigits on it. The same object also goes to the page events.
            numberFormat.NumberGroupSizes = NumberFormatInfo.InvariantInfo.NumberGroupSizes;

            // The stream is disposed only when the method exits, so ToArray reads it while it is
            // still in scope.
            using var ms = new MemoryStream();

            // The margins are 15 left, 15 right, 190 top and 40 bottom. This leaves a body 595 −
            // 15 − 15 = 565 points wide, which is the same width DesenhaLinhaTotal hard-codes.
            using (var document = new Document(PageSize.A4, 15f, 15f, 190, 40))
            {
                try
                {
                    var eventsSlipMap = new PecConsultaDetalhesAtendimentoRelatorioTextEvents(filtro.Empresa, filtro.Revenda, nomeMatriz, nomeFilial, nomeUsuarioRelatorio, atendimento, numberFormat, dataProcessamento);
                    // The writer must be attached and PageEvent set before Open, so that the
                    // handler already receives the opening and first-page events.
                    var writer = PdfWriter.GetInstance(document, ms);
                    writer.PageEvent = eventsSlipMap;
                    document.Open();

                    MovimentaItemModulo movimentaItemModulo = new MovimentaItemModulo();

                    // Sums the item totals as a double while the rows are added. The sum is
                    // converted to decimal only for formatting.
                    double valorTotal = 0;
                    var itensAtendimento = modulo.GetItensAtendimentoBalcao(filtro.Empresa, filtro.Revenda, atendimento.Contato, movimentaItemModulo);

                    // The order of these steps sets the order on the page: header, rule, items,
                    // rule, total.
                    document.Add(FormataLinhaCabecalhoDetalhes(document));

                    document.Add(DesenhaLinhaTotal());

                    foreach (var item in itensAtendimento)
                    {
                        valorTotal = valorTotal + item.ValorTotal;
                        document.Add(FormataLinhaDetalhesAtendimento(document, item, numberFormat));
                    }

                    document.Add(DesenhaLinhaTotal());
                    // Prints the sum with two decimals. For example, items of 10.5 and 1200 give
                    // "1.210,50".
                    var linhaCondicaoPagamento = FormataLinhaTotalAtendimento(document, ((decimal)valorTotal).ToString("N", numberFormat));
                    document.Add(linhaCondicaoPagamento);

                    var condicoesPagamento = modulo.GetCondicoesDePagamentoAtendimentoBalcao(filtro.Empresa, filtro.Revenda, atendimento.Contato);
                    // When the query returns null or an empty list, the whole payment section is
                    // left out, including its heading and closing rule.
                    if (condicoesPagamento != null && condicoesPagamento.Count > 0)
                    {
                        document.Add(FormataCabecalhoCondicoesPagamento(document));

                        foreach (var condicao in condicoesPagamento)
                        {
                            document.Add(FormataLinhaCondicaoPagamento(document, condicao, numberFormat));
                        }
                        document.Add(DesenhaLinhaTotal());
                    }
                    // Close finishes the PDF into the stream, so it has to run before ToArray.
                    // Otherwise the returned bytes would be incomplete.
                    document.Close();

                    return ms.ToArray();

                }
                catch (Exception ex)
                {
                    // A BeltaroException passes through unwrapped so its message and code reach
                    // the caller. Any other failure is wrapped with the generic FAIL message.
                    if (ex.GetType() == typeof(BeltaroException))
                    {
                        // The check uses the exact type, so a subclass of BeltaroException falls
                        // through and gets wrapped like any other error.
                        throw (BeltaroException)ex;
                    }
                    // Keeps the original exception and its message inside the new
                    // BeltaroException.
                    throw new BeltaroException(ex, FAIL, ex.Message);
                }
            }
        }

        /// <summary>
        /// Builds one payment-condition row with four cells. The widths 215, 262, 107 and 169 are
        /// relative to their sum of 753. On 565 points the first column comes out at about 161.3
        /// points.
        /// </summary>
        private PdfPTable FormataLinhaCondicaoPagamento(Document document, PecConsultaCondicoesPagamentoAtendimentoBalcaoModel condicaoPagamento, NumberFormatInfo formatoNumero)
        {
            PdfPTable table = new PdfPTable(4)
            {
                HorizontalAlignment = Element.ALIGN_LEFT,
                TotalWidth = document.Right - document.Left,
                LockedWidth = true
            };

            // Four widths are given here to match the four cells added below.
            table.SetWidths(new[] { 215F, 262F, 107F, 169F });

            var fontLine = new Font()
            {
                Size = 10
            };

            // The condition is printed with a plain ToString and no number format. A left padding
            // of 120 pushes it far right inside its column.
            table.AddCell(new PdfPCell(new Paragraph(condicaoPagamento.Condicao.ToString(), fontLine))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                PaddingLeft = 120,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16
            });

            // Only the description cell has left and right borders, which frames it between the
            // condition and the value.
            table.AddCell(new PdfPCell(new Paragraph(condicaoPagamento.DescricaoPagamento, fontLine))
            {
                Border = PdfPCell.LEFT_BORDER | PdfPCell.RIGHT_BORDER,
                Colspan = 1,
                Rowspan = 1,
                PaddingLeft = 16,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16
            });

            // Uses the shared format at its current two decimals.
            table.AddCell(new PdfPCell(new Paragraph(condicaoPagamento.Valor.ToString("N", formatoNumero), fontLine))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16
            });

            // A blank fourth cell completes the row. iText does not render a PdfPTable row that
            // has fewer cells than columns.
            table.AddCell(new PdfPCell(new Paragraph(" ", fontLine))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16
            });

            return table;
        }

        /// <summary>
        /// Returns a one-column block: a blank 16-point spacer row, then the centered title between
        /// a top and a bottom border.
        /// </summary>
        private PdfPTable FormataCabecalhoCondicoesPagamento(Document document)
        {
            PdfPTable table = new PdfPTable(1)
            {
                HorizontalAlignment = Element.ALIGN_LEFT,
                TotalWidth = document.Right - document.Left,
                LockedWidth = true
            };

            table.SetWidths(new[] { 100F });

            var fontHeader = new Font()
            {
                Size = 10
            };

            fontHeader.SetStyle("bold");

            table.AddCell(new PdfPCell(new Paragraph(" ", fontHeader))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_CENTER,
                FixedHeight = 16
            });

            table.AddCell(new PdfPCell(new Paragraph("Condições de Pagamento", fontHeader))
            {
                Border = PdfPCell.TOP_BORDER | PdfPCell.BOTTOM_BORDER,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_CENTER,
                FixedHeight = 16
            });

            return table;
        }


        /// <summary>
        /// Builds one item row of nine cells. The widths are relative to their sum of 750, so the
        /// quantity column gets 60/750 of 565, about 45.2 points. The header and total tables each
        /// set their own widths.
        /// </summary>
        private PdfPTable FormataLinhaDetalhesAtendimento(Document document, PecConsultaItensAtendimentoBalcaoModel item, NumberFormatInfo formatoNumero)
        {
            PdfPTable table = new PdfPTable(9)
            {
                HorizontalAlignment = Element.ALIGN_LEFT,
                TotalWidth = document.Right - document.Left,
                LockedWidth = true
            };

            table.SetWidths(new[] { 92F, 190, 60, 79, 75, 90, 32, 32, 100 });

            var fontLine = new Font()
            {
                Size = 8
            };

            table.AddCell(new PdfPCell(new Paragraph(item.ItemEstoque, fontLine))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16
            });

            table.AddCell(new PdfPCell(new Paragraph(item.DescricaoItem, fontLine))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16
            });

            // The quantity uses three decimals. For example, 2.5 prints as "2,500".
            formatoNumero.NumberDecimalDigits = 3;
            table.AddCell(new PdfPCell(new Paragraph(item.Quantidade.ToString("N", formatoNumero), fontLine))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16
            });

            // Resets the digits to two before the money cells. The same object formats the later
            // cells, the total and payment rows, and the page events.
            formatoNumero.NumberDecimalDigits = 2;
            table.AddCell(new PdfPCell(new Paragraph(item.ValorUnitario.ToString("N", formatoNumero), fontLine))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16
            });

            table.AddCell(new PdfPCell(new Paragraph(item.ValorDesconto.ToString("N", formatoNumero), fontLine))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16
            });

            table.AddCell(new PdfPCell(new Paragraph(item.ValorTotal.ToString("N", formatoNumero), fontLine))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16
            });

            table.AddCell(new PdfPCell(new Paragraph(item.Autorizado, fontLine))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_CENTER,
                FixedHeight = 16
            });

            table.AddCell(new PdfPCell(new Paragraph(item.Solicitacao, fontLine))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_CENTER,
                FixedHeight = 16
            });

            // The percentage is printed as a plain two-decimal number with no percent sign.
            table.AddCell(new PdfPCell(new Paragraph(item.RentabilidadePercentual.ToString("N", formatoNumero), fontLine))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16
            });

            return table;
        }

        /// <summary>
        /// Returns the column titles, preceded by a blank 16-point row that spans all nine columns.
        /// The title row is 14 points high, while item rows are 16.
        /// </summary>
        private PdfPTable FormataLinhaCabecalhoDetalhes(Document document)
        {
            PdfPTable table = new PdfPTable(9)
            {
                HorizontalAlignment = Element.ALIGN_LEFT,
                TotalWidth = document.Right - document.Left,
                LockedWidth = true
            };

            // These relative widths sum to 751, not the 750 used by the item rows. As a result,
            // each column here lands at a slightly different position.
            table.SetWidths(new[] { 92F, 200, 42, 88, 75, 90, 32, 32, 100 });

            var fontHeader = new Font()
            {
                Size = 8
            };

            fontHeader.SetStyle("bold");

            // The 12-point font applies only to this spacer. The titles use the bold 8-point font.
            table.AddCell(new PdfPCell(new Paragraph(" ", new Font() { Size = 12 }))
            {
                Border = 0,
                Colspan = 9,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16
            });

            table.AddCell(new PdfPCell(new Paragraph("ITEM ESTOQUE", fontHeader))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 14,
            });

            table.AddCell(new PdfPCell(new Paragraph("DESCRIÇÃO", fontHeader))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 14,
            });

            table.AddCell(new PdfPCell(new Paragraph("QTDE.", fontHeader))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 14,
            });

            table.AddCell(new PdfPCell(new Paragraph("VAL. UNITÁRIO", fontHeader))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 14,
            });

            table.AddCell(new PdfPCell(new Paragraph("DESCONTO", fontHeader))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 14,
            });

            table.AddCell(new PdfPCell(new Paragraph("VAL. TOTAL", fontHeader))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 14,
            });

            table.AddCell(new PdfPCell(new Paragraph("AUT.", fontHeader))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_CENTER,
                FixedHeight = 14
            });

            table.AddCell(new PdfPCell(new Paragraph("SOL.", fontHeader))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_CENTER,
                FixedHeight = 14
            });

            table.AddCell(new PdfPCell(new Paragraph("RENTABILIDADE", fontHeader))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 14
            });

            return table;
        }

        /// <summary>
        /// Places the formatted total in the sixth column, under VAL. TOTAL. Blank cells spanning 5
        /// and 3 columns fill the rest, so 5 + 1 + 3 covers all nine columns.
        /// </summary>
        private PdfPTable FormataLinhaTotalAtendimento(Document document, string texto)
        {
             PdfPTable table = new PdfPTable(9)
             {
                HorizontalAlignment = Element.ALIGN_LEFT,
                TotalWidth = document.Right - document.Left,
                LockedWidth = true
            };

             // The widths sum to 750, but the third and fourth differ from those in the item rows.
             table.SetWidths(new[] { 92F, 200, 35, 90, 79, 90, 32, 32, 100 });

            var fontHeader = new Font()
            {
                Size = 8
            };

            fontHeader.SetStyle("bold");

            table.AddCell(new PdfPCell(new Paragraph(" ", fontHeader))
            {
                Border = 0,
                Colspan = 5,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16
            });

            table.AddCell(new PdfPCell(new Paragraph(texto, fontHeader))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16
            });

            table.AddCell(new PdfPCell(new Paragraph(" ", fontHeader))
            {
                Border = 0,
                Colspan = 3,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16
            });

            return table;
        }

        /// <summary>
        /// Returns a separator table 2 points high, made of one cell with a top border that holds a
        /// full-width LineSeparator.
        /// </summary>
        private IElement DesenhaLinhaTotal()
        {
            // The width is fixed at 565 rather than taken from the document. It matches only while
            // the page is A4 with 15-point side margins.
            PdfPTable table = new PdfPTable(1)
            {
                HorizontalAlignment = Element.ALIGN_LEFT,
                TotalWidth = 565F,
                LockedWidth = true
            };

            // The arguments are: line width 0, 100 percent of the cell width, black, centered, and
            // offset 6.
            PdfPCell cell = new PdfPCell(new Paragraph(new Chunk(new LineSeparator(0.0F, 100.0F, BaseColor.BLACK, Element.ALIGN_CENTER, 6f))))
            {

                Border = PdfPCell.TOP_BORDER,
                Colspan = 1,
                FixedHeight = 2
            };

            // The one cell fills the table's single column.
            table.AddCell(cell);

            return table;
        }

        #endregion
    }
}
