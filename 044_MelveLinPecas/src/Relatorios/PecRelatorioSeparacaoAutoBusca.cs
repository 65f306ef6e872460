/*
 * Builds the Auto Busca parts-separation report as a PDF and returns its bytes.
 * GeraRelatorioSeparacaoAutoBusca checks that the dealership uses Auto Busca and loads the
 * dealership and user data. It opens an A4 iTextSharp document over a memory stream and attaches a
 * PecRelatorioSeparacaoAutoBuscaTextEvents page event, which draws the header and footer on each
 * page. It then adds two tables to the body: ImprimeDadosPedido for the order data, then
 * ImprimePacotesPedido for the package list and count.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Pecas.Modulos;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace MelveLin.Pecas.Relatorios
{
    public class PecRelatorioSeparacaoAutoBusca
    {
        private float AlturaDaPagina;

        /// <summary>
        /// Returns the finished PDF as a byte array. dataProcessamento is passed only to the page
        /// event, which prints DateTime.Now when it is null. Any failure inside the PDF block comes
        /// out as a BeltaroException.
        /// </summary>
        public byte[] GeraRelatorioSeparacaoAutoBusca(DadosIdentificacaoAtendimentoModel dadosIdentificacao, DateTime? dataProcessamento = null)
        {
            PecAutoBuscaModulo autoBuscaModulo = new PecAutoBuscaModulo();

            // This check runs before any data loading or PDF work, so a dealership without Auto
            // Busca gets no partial document.
            if (autoBuscaModulo.RevendaIntegraAutoBusca(dadosIdentificacao) == false)
            {
                throw new BeltaroException("Revenda não usa Auto Busca - Relatório de separação não pode ser gerado.", null, 412);
            }

            var dadosRevenda = new Geral.Modulos.GerRevendaModulo().DadosIdentificacaoRevendaParaOrcamento(dadosIdentificacao);

            var nomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(dadosIdentificacao.Usuario);

            // The memory stream outlives the document, so its bytes can still be read after
            // document.Close().
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The top margin of 85 leaves room for the header table, which the page event
                // writes from 30 points below the page top. The bottom margin of 42 keeps body
                // content just above the footer line drawn at y = 41 (27 + 14).
                float marginLeft = 15f;
                float marginRight = 15f;
                float marginTop = 85f;
                float marginBottom = 42f;

                using (var document = new Document(PageSize.A4, marginLeft, marginRight, marginTop, marginBottom))
                {
                    try
                    {
                        AlturaDaPagina = (document.Top - document.Bottom);

                        var eventTexto = new PecRelatorioSeparacaoAutoBuscaTextEvents(dadosRevenda.NomeEmpresa, dadosRevenda.NomeRevenda, nomeUsuario, dataProcessamento);
                        var writer = PdfWriter.GetInstance(document, memoryStream);
                        // The event must be attached before document.Open(), because
                        // OnOpenDocument is what creates the font and content byte fields that
                        // OnEndPage uses.
                        writer.PageEvent = eventTexto;
                        document.Open();

                        var dadosAutoBusca = autoBuscaModulo.GetDetalhesAutoBusca(dadosIdentificacao);
                        // Both tables get the usable width between the margins. On A4 (595 points
                        // wide) that is 595 - 15 - 15 = 565.
                        document.Add(ImprimeDadosPedido(document.Right - document.Left, dadosAutoBusca));
                        document.Add(ImprimePacotesPedido(document.Right - document.Left, dadosAutoBusca));

                        // Close() must come before ToArray() so the writer has flushed the
                        // complete PDF into the stream. MemoryStream.ToArray still works after the
                        // stream is closed.
                        document.Close();

                        return memoryStream.ToArray();
                    }
                    catch (Exception ex)
                    {
                        // Only the exact BeltaroException type is passed on unchanged; subclasses
                        // and every other error are wrapped in a generic report failure.
                        if (ex.GetType() == typeof(BeltaroException))
                        {
                            throw (BeltaroException)ex;
                        }

                        throw new BeltaroException(ex, "Falha ao gerar relatório", ex.Message, new StackTrace(true));
                    }
                }
            }
        }

        /// <summary>
        /// Lists each package as "PACOTE n:" followed by its lines, then a spacer and a total row
        /// with the number of packages. With an empty ListaPacotes only the title, the spacer and
        /// "Total de Pacotes: 0" appear.
        /// </summary>
        private PdfPTable ImprimePacotesPedido(float largura, PecAutoBuscaModel dadosAutoBusca)
        {
            PdfPTable _table = new PdfPTable(4);
            _table.HorizontalAlignment = Element.ALIGN_LEFT;
            // The widths given to SetWidths add up to largura, so they end up as points. For
            // largura = 565 the columns are 55, 30, 58 and 565 - 143 = 422.
            _table.TotalWidth = largura;
            _table.LockedWidth = true;

            //actual width of table in points
            _table.SetWidths(new float[] { 55, 30, 58, largura - 55 - 30 - 58 });
            Font fontPadrao = new Font() { Size = 9 };
            Font fontCabec = new Font() { Size = 8 };
            fontCabec.SetStyle(Font.BOLD);

            _table.AddCell(new PdfPCell(new Paragraph("Pacotes do Pedido", fontCabec))
            {
                Border = Rectangle.NO_BORDER,
                Colspan = 4,
                PaddingLeft = 3f,
                VerticalAlignment = Element.ALIGN_CENTER,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 14f
            });

            var contagemPacotes = 0;
            foreach (var pacote in dadosAutoBusca.InformacoesAutoBusca.ListaPacotes)
            {
                // The whole string "\r\n\t" is one separator. A value "X\r\n\tY" gives two lines,
                // while a value without it gives a single line.
                var linhasSkuQtds = pacote.Value.Split("\r\n\t");
                var descricaoPacote = "PACOTE " + pacote.Key.ToString() + ":";
                _table.AddCell(new PdfPCell(new Paragraph(descricaoPacote, fontPadrao))
                {
                    Border = Rectangle.NO_BORDER,
                    PaddingLeft = 3f,
                    VerticalAlignment = Element.ALIGN_CENTER,
                    HorizontalAlignment = Element.ALIGN_LEFT
                });
                // The first line goes on the same row as the package label and spans the other
                // three columns.
                _table.AddCell(new PdfPCell(new Paragraph(linhasSkuQtds[0], fontPadrao))
                {
                    Border = Rectangle.NO_BORDER,
                    Colspan = 3,
                    PaddingLeft = 3f,
                    VerticalAlignment = Element.ALIGN_CENTER,
                    HorizontalAlignment = Element.ALIGN_LEFT
                });

                if (linhasSkuQtds.Length > 1)
                {
                    // Each further line gets its own row, with a blank cell under the label
                    // column, so it lines up beneath the first line.
                    for (int i = 1; i < linhasSkuQtds.Length; i++)
                    {
                        _table.AddCell(new PdfPCell(new Paragraph(" ", fontPadrao))
                        {
                            Border = Rectangle.NO_BORDER,
                            PaddingLeft = 3f,
                            VerticalAlignment = Element.ALIGN_CENTER,
                            HorizontalAlignment = Element.ALIGN_LEFT
                        });
                        _table.AddCell(new PdfPCell(new Paragraph(linhasSkuQtds[i], fontPadrao))
                        {
                            Border = Rectangle.NO_BORDER,
                            Colspan = 3,
                            PaddingLeft = 3f,
                            VerticalAlignment = Element.ALIGN_CENTER,
                            HorizontalAlignment = Element.ALIGN_LEFT
                        });
                    }
                }

                // This counts packages (dictionary entries), not lines. A package split into three
                // lines still adds one.
                contagemPacotes++;
            }

            // An 8-point blank row spanning all four columns separates the list from the total.
            _table.AddCell(new PdfPCell(new Paragraph(" ", fontCabec))
            {
                Border = Rectangle.NO_BORDER,
                Colspan = 4,
                VerticalAlignment = Element.ALIGN_CENTER,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 8f
            });

            // The label spans two columns, and the count and a blank cell fill the other two. Each
            // needs a bottom border to draw the closing rule across the full width.
            _table.AddCell(new PdfPCell(new Paragraph("Total de Pacotes:", fontCabec))
            {
                Border = Rectangle.BOTTOM_BORDER,
                Colspan = 2,
                PaddingLeft = 3f,
                VerticalAlignment = Element.ALIGN_CENTER,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 14f
            });
            _table.AddCell(new PdfPCell(new Paragraph($"{contagemPacotes}", fontPadrao))
            {
                Border = Rectangle.BOTTOM_BORDER,
                VerticalAlignment = Element.ALIGN_CENTER,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 14f
            });
            _table.AddCell(new PdfPCell(new Paragraph(" ", fontCabec))
            {
                Border = Rectangle.BOTTOM_BORDER,
                VerticalAlignment = Element.ALIGN_CENTER,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 14f
            });
            
            return _table;
        }

        /// <summary>
        /// Builds a four-column block with a row of bold labels, a row of values in the same column
        /// order, and a 10-point spacer row.
        /// </summary>
        private PdfPTable ImprimeDadosPedido(float largura, PecAutoBuscaModel dadosAutoBusca)
        {
            PdfPTable _table = new PdfPTable(4);
            _table.HorizontalAlignment = Element.ALIGN_LEFT;
            _table.TotalWidth = largura;
            // These four widths add up to 713 and are scaled to the total width. With 565 points
            // the first column gets about 145 × 565 / 713 ≈ 115.
            _table.LockedWidth = true;

            //actual width of table in points
            _table.SetWidths(new float[] { 145, 228, 160, 180 });


            Font fontPadrao = new Font() { Size = 9 };
            Font fontCabec = new Font() { Size = 8 };
            fontCabec.SetStyle(Font.BOLD);
            _table.AddCell(new PdfPCell(new Paragraph("Data/Hora do Pedido", fontCabec))
            {
                Border = Rectangle.NO_BORDER,
                PaddingLeft = 3f,
                VerticalAlignment = Element.ALIGN_TOP,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 17f
            });
            _table.AddCell(new PdfPCell(new Paragraph("Cliente", fontCabec))
            {
                Border = Rectangle.NO_BORDER,
                PaddingLeft = 3f,
                VerticalAlignment = Element.ALIGN_TOP,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 17f
            });
            _table.AddCell(new PdfPCell(new Paragraph("Id Público", fontCabec))
            {
                Border = Rectangle.NO_BORDER,
                PaddingLeft = 3f,
                VerticalAlignment = Element.ALIGN_TOP,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 17f
            });
            _table.AddCell(new PdfPCell(new Paragraph("Modalidade de Entrega", fontCabec))
            {
                Border = Rectangle.NO_BORDER,
                PaddingLeft = 3f,
                VerticalAlignment = Element.ALIGN_TOP,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 17f
            });
            // A missing DataStatusAutoBusca prints an empty cell instead of a date.
            _table.AddCell(new PdfPCell(new Paragraph(dadosAutoBusca.DataStatusAutoBusca.HasValue ? dadosAutoBusca.DataStatusAutoBusca.Value.ToString("dd/MM/yyyy HH:mm:ss") : "", fontPadrao))
            {
                Border = Rectangle.NO_BORDER,
                PaddingLeft = 3f,
                VerticalAlignment = Element.ALIGN_TOP,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 17f
            });
            // With FixedHeight = 17, a value that needs a second line does not make the row
            // taller.
            _table.AddCell(new PdfPCell(new Paragraph(dadosAutoBusca.InformacoesAutoBusca.NomeCliente, fontPadrao))
            {
                Border = Rectangle.NO_BORDER,
                PaddingLeft = 3f,
                VerticalAlignment = Element.ALIGN_TOP,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 17f
            });
            _table.AddCell(new PdfPCell(new Paragraph(dadosAutoBusca.InformacoesAutoBusca.IdPublico.ToString(), fontPadrao))
            {
                Border = Rectangle.NO_BORDER,
                PaddingLeft = 3f,
                VerticalAlignment = Element.ALIGN_TOP,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 17f
            });
            _table.AddCell(new PdfPCell(new Paragraph(dadosAutoBusca.InformacoesAutoBusca.ModalidadeEntrega, fontPadrao))
            {
                Border = Rectangle.NO_BORDER,
                PaddingLeft = 3f,
                VerticalAlignment = Element.ALIGN_TOP,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 17f
            });

            // This blank row spans all four columns and adds 10 points of space before the
            // packages table is added below it.
            _table.AddCell(new PdfPCell(new Paragraph(" ", fontCabec))
            {
                Border = Rectangle.NO_BORDER,
                Colspan = 4,
                VerticalAlignment = Element.ALIGN_TOP,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 10f
            });

            return _table;
        }
    }
}
