/*
 * Builds a PDF report that groups the items of one empresa/revenda pair whose QTD_CONTABIL is
 * above zero by their CLASS_ABC and CLASS_XYZ pair, counts them, gives each pair its share of the
 * total and attaches demand, frequency and inactivity ranges from two configuration tables.
 * GeraRelatorioItensCurvaAJ drives the flow: it checks the pair and the week period computed in
 * the constructor, loads the rows through RetornaToyListaItensCurvaAJ, renders them with
 * GeraRelatorioPdf, and returns the same result object with a file name and the PDF attached. The
 * nested page-event class draws the header, column titles and page number on every page, and the
 * body table is sized so its nine columns line up under those titles.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IText = iTextSharp.text;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyListaItensCurvaAJModulo : BaseModulo
    {
        /// <summary>
        /// Empresa and Revenda are fixed at construction and interpolated into every query and into
        /// the file name, so one instance serves one empresa/revenda pair.
        /// </summary>
        private int Empresa { get; set; }
        private int Revenda { get; set; }
        /// <summary>
        /// Computed once in the constructor; its temErro and msgErro are read only by
        /// ValidaFiltros, so a period problem surfaces when the report is requested rather than
        /// when the module is created.
        /// </summary>
        private PeriodoSemanas PeriodoSemanas { get; set; }

        public ToyListaItensCurvaAJModulo(int empresa, int revenda)
        {
            Empresa = empresa;
            Revenda = revenda;

            // The period lookup runs even when empresa or revenda is zero; that case is reported
            // later by ValidaFiltros, together with any error the lookup records.
            PeriodoSemanas = new ToyDataSemanaModulo().RetornaPeriodoSemanas(empresa, revenda, 24, true, null);
        }

        public ToyListaItensCurvaAJResult GeraRelatorioItensCurvaAJ(bool porByte = false)
        {
            ValidaFiltros();

            var dadosRelatorio = RetornaToyListaItensCurvaAJ();
            var relatorio = GeraRelatorioPdf(Empresa, Revenda, dadosRelatorio);
            // The file name is set after rendering and Arquivo is filled last, so the returned
            // object carries the rows, totals, name and file together.
            dadosRelatorio.NomeArquivo = RetornaNomeArquivo(Empresa, Revenda);
            // With porByte false the PDF bytes become a Base64 string; with true the raw byte[] is
            // stored; Arquivo is typed as object either way, so callers must cast according to the
            // flag they passed.
            dadosRelatorio.Arquivo = !porByte ? Convert.ToBase64String(relatorio) : (object)relatorio;

            return dadosRelatorio;
        }

        private void ValidaFiltros()
        {
            // Both conditions are checked and their messages gathered in one list, so a zero
            // empresa and a period error are reported together rather than only the first.
            var Erros = new ExceptionList();

            if (Empresa == 0 || Revenda == 0)
            {
                Erros.AddMessage("Empresa/Revenda deve ser informada");
            }

            if (PeriodoSemanas.temErro)
            {
                Erros.AddMessage(PeriodoSemanas.msgErro);
            }

            Erros.RaiseBeltaroException(System.Net.HttpStatusCode.PreconditionFailed);
        }

        private string RetornaNomeArquivo(int empresa, int revenda)
        {
            // The timestamp uses local time as ddMMyy_HHmmss, six digits of day, month and
            // two-digit year, then six of 24-hour time; two reports for the same pair generated
            // within the same second get identical names.
            return $"RelatorioItensCurvaAJ_PEDT3020_{empresa}_{revenda}_{DateTime.Now.ToString("ddMMyy_HHmmss")}.pdf";
        }

        public ToyListaItensCurvaAJResult RetornaToyListaItensCurvaAJ()
        {
            ToyListaItensCurvaAJResult dados = new ToyListaItensCurvaAJResult();
            List<ListaItensCurvaAJ> listaItensCurvaAJ = new List<ListaItensCurvaAJ>();
            var classeSubClasse = String.Empty;
            int quantidadeItens;
            decimal percentualItem;

            // One result row per CLASS_ABC/CLASS_XYZ pair, counting only rows with QTD_CONTABIL
            // above zero; the ORDER BY fixes the order in which the rows appear in the PDF table.
            var queryItemRev = $@"select CLASS_ABC as classeABC, 
                                   CLASS_XYZ as classeXYZ, 
                                   count(ITEM_ESTOQUE) as quantidadeItens
                              from PEC_ITEM_REVENDA
                             where QTD_CONTABIL > 0
                               and EMPRESA = {Empresa}
                               and REVENDA = {Revenda} 
                             group by CLASS_ABC, CLASS_XYZ
                             order by CLASS_ABC, CLASS_XYZ";
            var listToyItemRev = DbContext.ObterLista<ToyListaItensCurvaAJItemRevendaModel>(queryItemRev);

            if (listToyItemRev.Count > 0)
            {
                // The grand total is summed from the grouped counts, so it equals the number of
                // items that passed the filter; when the query returns nothing this block is
                // skipped and ListaItensCurvaAJ and the totals stay as the result object was
                // constructed.
                dados.QuantidadeItensTotal = listToyItemRev.Select(listEstSeg => listEstSeg.quantidadeItens).DefaultIfEmpty(0).Sum();
                var QtdItensTotal = dados.QuantidadeItensTotal;
                foreach (var item in listToyItemRev)
                {
                    // The two class codes are trimmed and joined, e.g. "A" and "X" give "AX",
                    // which is the key matched against TOY_MATRIZ_CLASSE_SUBCLASSE.
                    classeSubClasse = item.classeABC.Trim() + item.classeXYZ.Trim();
                    quantidadeItens = item.quantidadeItens;
                    // Each share is rounded to two decimals on its own: with counts 30, 50 and 20
                    // the total is 100 and the shares are 30.00, 50.00 and 20.00, but with counts
                    // 1, 1 and 1 each share is 33.33 and their sum is 99.99, not 100.
                    percentualItem = Math.Round((((decimal)quantidadeItens / (decimal)dados.QuantidadeItensTotal) * 100), 2);

                    // Matrix rows are matched on the joined code while inactivity rows are matched
                    // on the ABC class alone, both limited to the same empresa and revenda; this
                    // query runs once per group.
                    var queryFaixaDemanda = $@"select TMC.DEMANDA_INICIAL demandaInicial,
                                    TMC.DEMANDA_FINAL demandaFinal,
                                    TMC.FREQUENCIA_INICIAL frequenciaInicial,
                                    TMC.FREQUENCIA_FINAL frequenciaFinal,
                                    TCI.INATIVIDADE_DE inatividadeDe,
                                    TCI.INATIVIDADE_ATE inatividadeAte
                               from TOY_MATRIZ_CLASSE_SUBCLASSE TMC, TOY_CLASSE_INATIVIDADE TCI
                              where TMC.EMPRESA = TCI.EMPRESA
                                and TMC.REVENDA = TCI.REVENDA
                                and TMC.CLASSE_SUBCLASSE  = '{classeSubClasse.Trim()}'
                                and TCI.CLASSE = '{item.classeABC.Trim()}'
                                and TMC.EMPRESA = {Empresa}
                                and TMC.REVENDA = {Revenda}";
                    // Obter returns a single record, not a list; when it returns null the
                    // zero-filled branch below is taken.
                    var listToyFaixaDemanda = DbContext.Obter<ToyListaItensCurvaAJFaixaDemandas>(queryFaixaDemanda);

                    if (listToyFaixaDemanda is not null)
                    {
                        listaItensCurvaAJ.Add(new ListaItensCurvaAJ
                        {
                            classeSubClasse = classeSubClasse,
                            demandaInicial = listToyFaixaDemanda.demandaInicial,
                            demandaFinal = listToyFaixaDemanda.demandaFinal,
                            frequenciaInicial = listToyFaixaDemanda.frequenciaInicial,
                            frequenciaFinal = listToyFaixaDemanda.frequenciaFinal,
                            inatividadeDe = listToyFaixaDemanda.inatividadeDe,
                            inatividadeAte = listToyFaixaDemanda.inatividadeAte,
                            quantidadeItens = quantidadeItens,
                            percentualItem = percentualItem,
                        });
                    }
                    else
                    {
                        // A group without configuration still gets a row, with every range set to
                        // zero, so each group's count and percentage reach the report and the rows
                        // still add up to the totals.
                        listaItensCurvaAJ.Add(new ListaItensCurvaAJ
                        {
                            classeSubClasse = classeSubClasse,
                            demandaInicial = 0,
                            demandaFinal = 0,
                            frequenciaInicial = 0,
                            frequenciaFinal = 0,
                            inatividadeDe = 0,
                            inatividadeAte = 0,
                            quantidadeItens = quantidadeItens,
                            percentualItem = percentualItem,
                        });
                    }

                    // The total percentage is the sum of the already rounded shares, so it matches
                    // what the rows display rather than an exact 100.
                    dados.PercentualItemTotal += percentualItem;
                }

                dados.ListaItensCurvaAJ = listaItensCurvaAJ;
            }

            return dados;
        }

        /// <summary>
        /// Only Concessionaria and RazaoSocial are taken from DadosRevendaModulo; they feed the
        /// page header drawn by the page-event class.
        /// </summary>
        private DadosCabecalho CarregaCabecalho(int empresa, int revenda)
        {
            var dadosRevenda = new DadosRevendaModulo().Get(empresa, revenda);

            return new DadosCabecalho
            {
                Concessionaria = dadosRevenda.Concessionaria,
                RazaoSocial = dadosRevenda.RazaoSocial
            };
        }

        /// <summary>
        /// Renders in memory: the document writes into ms, and the bytes are taken only after
        /// document.Close has flushed the content into the stream.
        /// </summary>
        private byte[] GeraRelatorioPdf(int empresa, int revenda, ToyListaItensCurvaAJResult dadosRelatorio)
        {
            var dadosCabecalho = CarregaCabecalho(empresa, revenda);
            using MemoryStream ms = new MemoryStream();
            using IText.Document document = new IText.Document(IText.PageSize.A4, 15, 15, 100f, 40f);
            try
            {
                var writer = new ToyListaItensCurvaAJITextEvents(dadosCabecalho);
                var pdfWriter = IText.pdf.PdfWriter.GetInstance(document, ms);
                // The page event is attached before document.Open because opening fires
                // OnOpenDocument, which creates the font, content byte and template that OnEndPage
                // later draws with.
                pdfWriter.PageEvent = writer;
                document.Open();

                // Nine columns of equal relative width; each row added below supplies cells whose
                // colspans sum to nine.
                IText.pdf.PdfPTable table = new IText.pdf.PdfPTable(9)
                {
                    HorizontalAlignment = IText.Element.ALIGN_LEFT,
                    TotalWidth = 565,
                    LockedWidth = true
                };

                IText.Font font = new IText.Font
                {
                    Size = 7
                };
                IText.Font fontTotal = new IText.Font
                {
                    Size = 8
                };

                IText.pdf.PdfPCell cellEmpty = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph(string.Empty)))
                {
                    Border = 0,
                    FixedHeight = 15f
                };

                // A 5-point separator row spanning all nine columns; Border 1 is iText's top
                // border, drawn in addition to the black line chunk inside the cell.
                IText.pdf.PdfPCell cellTracejada = new IText.pdf.PdfPCell(
                    new IText.Phrase(
                        new IText.Paragraph(new IText.Chunk(new IText.pdf.draw.LineSeparator(0f, 100f, IText.BaseColor.BLACK, IText.Element.ALIGN_CENTER, 6))))
                )
                {
                    Border = 1,
                    Colspan = 9,
                    FixedHeight = 5
                };

                var _percentualItem = (decimal)0;
                foreach (var d in dadosRelatorio.ListaItensCurvaAJ)
                {
                    _percentualItem = _percentualItem + d.percentualItem;

                    IText.pdf.PdfPCell cellClasseSubClasse = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph(d.classeSubClasse, font)))
                    {
                        Border = 0,
                        Colspan = 1,
                        FixedHeight = 15f
                    };

                    // Demand and frequency bounds and the percentage use format N2, two decimals
                    // with the current culture's separators, while inactivity bounds and counts
                    // are printed with plain ToString.
                    IText.pdf.PdfPCell cellDemandaInicial = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph(d.demandaInicial.ToString("N2"), font)))
                    {
                        Border = 0,
                        Colspan = 1,
                        FixedHeight = 15f,
                        HorizontalAlignment = IText.Element.ALIGN_RIGHT
                    };

                    IText.pdf.PdfPCell cellDemandaFinal = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph(d.demandaFinal.ToString("N2"), font)))
                    {
                        Border = 0,
                        Colspan = 1,
                        FixedHeight = 15f,
                        HorizontalAlignment = IText.Element.ALIGN_RIGHT
                    };

                    IText.pdf.PdfPCell cellFrequenciaInicial = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph(d.frequenciaInicial.ToString("N2"), font)))
                    {
                        Border = 0,
                        Colspan = 1,
                        FixedHeight = 15f,
                        HorizontalAlignment = IText.Element.ALIGN_RIGHT
                    };

                    IText.pdf.PdfPCell cellFrequenciaFinal = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph(d.frequenciaFinal.ToString("N2"), font)))
                    {
                        Border = 0,
                        Colspan = 1,
                        FixedHeight = 15f,
                        HorizontalAlignment = IText.Element.ALIGN_RIGHT
                    };

                    IText.pdf.PdfPCell cellInatividadeDe = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph(d.inatividadeDe.ToString(), font)))
                    {
                        Border = 0,
                        Colspan = 1,
                        FixedHeight = 15f,
                        HorizontalAlignment = IText.Element.ALIGN_RIGHT
                    };

                    IText.pdf.PdfPCell cellInatividadeAte = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph(d.inatividadeAte.ToString(), font)))
                    {
                        Border = 0,
                        Colspan = 1,
                        FixedHeight = 15f,
                        HorizontalAlignment = IText.Element.ALIGN_RIGHT
                    };

                    IText.pdf.PdfPCell cellQuantidadeItens = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph(d.quantidadeItens.ToString(), font)))
                    {
                        Border = 0,
                        Colspan = 1,
                        FixedHeight = 15f,
                        HorizontalAlignment = IText.Element.ALIGN_RIGHT
                    };

                    IText.pdf.PdfPCell cellPercentualItem = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph(d.percentualItem.ToString("N2"), font)))
                    {
                        Border = 0,
                        Colspan = 1,
                        FixedHeight = 15f,
                        HorizontalAlignment = IText.Element.ALIGN_RIGHT
                    };

                    // Cells are added in the same order as the column titles in the page header:
                    // code, two demand bounds, two frequency bounds, two inactivity bounds, count
                    // and percentage.
                    table.AddCell(cellClasseSubClasse);
                    table.AddCell(cellDemandaInicial);
                    table.AddCell(cellDemandaFinal);
                    table.AddCell(cellFrequenciaInicial);
                    table.AddCell(cellFrequenciaFinal);
                    table.AddCell(cellInatividadeDe);
                    table.AddCell(cellInatividadeAte);
                    table.AddCell(cellQuantidadeItens);
                    table.AddCell(cellPercentualItem);
                }
                //linha tracejada
                table.AddCell(cellTracejada);

                var cellLabel = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph("Total:", fontTotal)))
                {
                    Border = 0,
                    Colspan = 1,
                    FixedHeight = 15f,
                    HorizontalAlignment = IText.Element.ALIGN_RIGHT
                };

                var cellQuantidadeItensTotal = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph(dadosRelatorio.QuantidadeItensTotal.ToString(), fontTotal)))
                {
                    Border = 0,
                    Colspan = 1,
                    FixedHeight = 15f,
                    HorizontalAlignment = IText.Element.ALIGN_RIGHT
                };

                var cellPercentualItemTotal = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph(dadosRelatorio.PercentualItemTotal.ToString("N2"), fontTotal)))
                {
                    Border = 0,
                    Colspan = 1,
                    FixedHeight = 15f,
                    HorizontalAlignment = IText.Element.ALIGN_RIGHT
                };

                // Six empty cells push the label into the seventh column so the two totals sit
                // under the count and percentage columns; 6 + 3 = 9 completes the row.
                table.AddCell(cellEmpty);
                table.AddCell(cellEmpty);
                table.AddCell(cellEmpty);
                table.AddCell(cellEmpty);
                table.AddCell(cellEmpty);
                table.AddCell(cellEmpty);
                table.AddCell(cellLabel);
                table.AddCell(cellQuantidadeItensTotal);
                table.AddCell(cellPercentualItemTotal);
                //ultima linha tracejada
                table.AddCell(cellTracejada);

                // The table is added once and iText breaks it across pages as needed; each page
                // gets its header from OnEndPage.
                document.Add(table);
                document.Close();
                return ms.ToArray();
            }
            catch (Exception ex)
            {
                // Failures inside the try reach the caller as a plain Exception carrying the
                // original message, not as the original exception type.
                throw new Exception(ex.Message);
            }
        }


        private class DadosCabecalho
        {
            public string Concessionaria { get; set; }
            public string RazaoSocial { get; set; }
        }

        /// <summary>
        /// Draws the per-page decorations: OnOpenDocument prepares the font, drawing surface and
        /// template once, and OnEndPage uses them after each page's content to paint the header,
        /// the column titles and the page number.
        /// </summary>
        private class ToyListaItensCurvaAJITextEvents : IText.pdf.PdfPageEventHelper
        {
            /// <summary>
            /// Set in OnOpenDocument and used by OnEndPage, which is why the event must be attached
            /// before the document opens.
            /// </summary>
            IText.pdf.PdfContentByte cb;
            IText.pdf.PdfTemplate footerTemplate;
            IText.pdf.BaseFont bf;

            public DadosCabecalho dadosCabecalho;
            public ToyListaItensCurvaAJITextEvents(DadosCabecalho dadosCabecalho)
            {
                this.dadosCabecalho = dadosCabecalho;
            }

            public override void OnOpenDocument(IText.pdf.PdfWriter writer, IText.Document document)
            {
                try
                {
                    // Helvetica with CP1252 encoding is a built-in font used without embedding,
                    // and CP1252 covers the accented "Página"; a DocumentException or IOException
                    // here is swallowed, leaving these fields unset.
                    bf = IText.pdf.BaseFont.CreateFont(IText.pdf.BaseFont.HELVETICA, IText.pdf.BaseFont.CP1252, IText.pdf.BaseFont.NOT_EMBEDDED);
                    cb = writer.DirectContent;
                    // A 50 by 50 template, placed right after the page number text in each footer.
                    footerTemplate = cb.CreateTemplate(50, 50);
                }
                catch (IText.DocumentException) { }
                catch (System.IO.IOException) { }
            }

            public override void OnEndPage(IText.pdf.PdfWriter writer, IText.Document document)
            {
                // Runs after each page's body, so everything here is drawn on DirectContent over
                // the page; the tables are rebuilt on every call and DateTime.Now is read per
                // page, so pages can show different times.
                base.OnEndPage(writer, document);

                // Ten columns: the first line spans 8 for Concessionaria and 2 for the date, the
                // second spans 8 for RazaoSocial plus two empty cells, and the title spans all 10,
                // giving three full rows.
                IText.pdf.PdfPTable tableCabecalho1 = new IText.pdf.PdfPTable(10)
                {
                    HorizontalAlignment = IText.Element.ALIGN_LEFT,
                    TotalWidth = 565,
                    LockedWidth = true
                };
                // Nine columns matching the body table; the eight title cells add up to nine
                // because "Dias Sem Venda" spans the two inactivity columns.
                IText.pdf.PdfPTable tableCabecalho2 = new IText.pdf.PdfPTable(9)
                {
                    HorizontalAlignment = IText.Element.ALIGN_LEFT,
                    TotalWidth = 565,
                    LockedWidth = true
                };

                IText.Font font = new IText.Font
                {
                    Size = 8
                };
                IText.Font fontD = new IText.Font
                {
                    Size = 10
                };
                IText.Font fontT = new IText.Font
                {
                    Size = 14
                };

                IText.pdf.PdfPCell cellEmpty = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph(string.Empty)))
                {
                    Border = 0,
                    FixedHeight = 15f
                };

                IText.pdf.PdfPCell cellConcessionaria = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph(dadosCabecalho.Concessionaria ?? string.Empty, fontD)))
                {
                    Rowspan = 1,
                    Colspan = 8,
                    Border = 0
                };

                IText.pdf.PdfPCell cellData = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph(DateTime.Now.ToString(), fontD)))
                {
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 0,
                    HorizontalAlignment = IText.Element.ALIGN_RIGHT
                };
                tableCabecalho1.AddCell(cellConcessionaria);
                tableCabecalho1.AddCell(cellData);

                IText.pdf.PdfPCell cellRazaoSocial = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph(dadosCabecalho.RazaoSocial ?? string.Empty, fontD)))
                {
                    Rowspan = 1,
                    Colspan = 8,
                    Border = 0
                };
                tableCabecalho1.AddCell(cellRazaoSocial);
                tableCabecalho1.AddCell(cellEmpty);
                tableCabecalho1.AddCell(cellEmpty);

                IText.pdf.PdfPCell cellTitulo = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph("Relatório de Itens Ref. a Curva AJ - PEDT3020", fontT)))
                {
                    Rowspan = 1,
                    Colspan = 10,
                    Border = 0,
                    HorizontalAlignment = IText.Element.ALIGN_CENTER,
                    VerticalAlignment = IText.Element.ALIGN_CENTER
                };
                tableCabecalho1.AddCell(cellTitulo);

                // On A4, 842 points tall, this rule sits at y 767 and runs from x 13 to 582.
                cb.MoveTo(13, document.PageSize.Height - 75);
                cb.LineTo(document.PageSize.Width - 13, document.PageSize.Height - 75);
                cb.Stroke();

                IText.pdf.PdfPCell cellClasseSubClasse = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph("ICC", font)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 0,
                    FixedHeight = 15f
                };

                IText.pdf.PdfPCell cellDemandaInicial = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph("Dem. Inicial", font)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 0,
                    FixedHeight = 15f,
                    HorizontalAlignment = IText.Element.ALIGN_RIGHT
                };

                IText.pdf.PdfPCell cellDemandaFinal = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph("Dem. Final", font)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 0,
                    FixedHeight = 15f,
                    HorizontalAlignment = IText.Element.ALIGN_RIGHT
                };

                IText.pdf.PdfPCell cellFrequenciaInicial = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph("Freq. Inicial", font)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 0,
                    FixedHeight = 15f,
                    HorizontalAlignment = IText.Element.ALIGN_RIGHT
                };

                IText.pdf.PdfPCell cellFrequenciaFinal = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph("Freq. Final", font)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 0,
                    FixedHeight = 15f,
                    HorizontalAlignment = IText.Element.ALIGN_RIGHT
                };

                IText.pdf.PdfPCell cellDiaSemVenda = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph("Dias Sem Venda", font)))
                {
                    // Border 2 is iText's bottom border, underlining the group title over its two
                    // columns.
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 2,
                    FixedHeight = 15f,
                    HorizontalAlignment = IText.Element.ALIGN_CENTER
                };

                IText.pdf.PdfPCell cellQtdeItens = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph("Qtde Itens", font)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 0,
                    FixedHeight = 15f,
                    HorizontalAlignment = IText.Element.ALIGN_RIGHT
                };

                IText.pdf.PdfPCell cellPercentualItem = new IText.pdf.PdfPCell(new IText.Phrase(new IText.Paragraph("% de Itens", font)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 0,
                    FixedHeight = 15f,
                    HorizontalAlignment = IText.Element.ALIGN_RIGHT
                };

                tableCabecalho2.AddCell(cellClasseSubClasse);
                tableCabecalho2.AddCell(cellDemandaInicial);
                tableCabecalho2.AddCell(cellDemandaFinal);
                tableCabecalho2.AddCell(cellFrequenciaInicial);
                tableCabecalho2.AddCell(cellFrequenciaFinal);
                tableCabecalho2.AddCell(cellDiaSemVenda);
                tableCabecalho2.AddCell(cellQtdeItens);
                tableCabecalho2.AddCell(cellPercentualItem);

                // The second rule lies at y 742 on A4, exactly at the 100-point top margin, so the
                // body table starts just below the column titles.
                cb.MoveTo(13, document.PageSize.Height - 100);
                cb.LineTo(document.PageSize.Width - 13, document.PageSize.Height - 100);
                cb.Stroke();

                string textoPagina = "Página " + writer.PageNumber.ToString();

                cb.BeginText();
                cb.SetFontAndSize(bf, 8);
                // GetRight(50) and GetBottom(30) place the text at x 545, y 30 on A4, inside the
                // 40-point bottom margin.
                cb.SetTextMatrix(document.PageSize.GetRight(50), document.PageSize.GetBottom(30));
                cb.ShowText(textoPagina);
                cb.EndText();

                // The text width in points at size 8 puts the template immediately after the page
                // number.
                float len = bf.GetWidthPoint(textoPagina, 8);

                cb.AddTemplate(footerTemplate, document.PageSize.GetRight(50) + len, document.PageSize.GetBottom(30));

                // TotalWidth replaces the 565 from the initializer, giving 575 on A4;
                // WriteSelectedRows(0, -1, ...) writes every row with the table's top at y 832, 10
                // points below the page top.
                tableCabecalho1.TotalWidth = document.PageSize.Width - 20;
                tableCabecalho1.WidthPercentage = 100;
                tableCabecalho1.WriteSelectedRows(0, -1, 10, document.PageSize.Height - 10, writer.DirectContent);

                // 565 points wide at x 15, the same width and left edge as the body table, so the
                // nine title columns align with the data columns; its top at y 762 puts the
                // 15-point row between the two rules.
                tableCabecalho2.TotalWidth = document.PageSize.Width - 30;
                tableCabecalho2.WidthPercentage = 100;
                tableCabecalho2.WriteSelectedRows(0, -1, 15, document.PageSize.Height - 80, writer.DirectContent);
            }
        }
    }
}
