/*
 * Stores, edits, looks up and reports the special-class assignment of stock items per company
 * (empresa) and store (revenda) in TOY_ITEM_CLASSE_ESPECIAL. Most of the data methods send SQL
 * through DbContext, while the automatic-class check and the effective-class lookup go through
 * Conexao.GetInstance() instead. The report path checks the two filters, reads the rows joined
 * with item descriptions, and renders them into an A4 PDF held in memory. A nested page-event
 * class draws the page header, column headings and page number on every page, using header data
 * loaded once per report. The finished PDF comes back either as Base64 text or as raw bytes,
 * together with a timestamped file name.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;


namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyItemClasseEspecialModulo : BaseModulo
    {
        /// <summary>
        /// Returns the rows for one company and store, each joined to its stock-item record to pick
        /// up the public item code and description. Rows with no matching item in PEC_ITEM_ESTOQUE
        /// are dropped by the inner join. The list is ordered by public item code, and this order
        /// is also the row order of the PDF report.
        /// </summary>
        public List<ToyItemClasseEspecialDetalhesModel> GetToyItemClasseEspecial(int empresa, int revenda)
        {
            // The column aliases are lower camel case so they line up with the properties of
            // ToyItemClasseEspecialDetalhesModel. The two integer filters are written directly
            // into the SQL text.
            string queryGet =
                $@"select  TICE.EMPRESA as empresa, 
                                    TICE.REVENDA as revenda, 
                                    TICE.ITEM_ESTOQUE as itemEstoque,
                                    TICE.CLASSE_ESPECIAL as classeEspecial,
                                    TICE.CLASSE_ESP_PRIORITARIA as classeEspecialPrioritaria,
                                    PIE.ITEM_ESTOQUE_PUB as itemEstoquePub,
                                    PIE.DES_ITEM_ESTOQUE as desItemEstoque
                               from TOY_ITEM_CLASSE_ESPECIAL TICE
                              inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = TICE.EMPRESA
                                                              and PIE.ITEM_ESTOQUE = TICE.ITEM_ESTOQUE)
                              where TICE.EMPRESA = {empresa}
                                and TICE.REVENDA = {revenda}
                              order by PIE.ITEM_ESTOQUE_PUB";

            return DbContext.ObterLista<ToyItemClasseEspecialDetalhesModel>(queryGet, null, null, true, null, null, false);
        }

        /// <summary>
        /// Inserts one row. The :name placeholders match the property names of the model passed as
        /// the parameter object, so renaming a model property breaks the insert.
        /// </summary>
        public void PostToyItemClasseEspecial(ToyItemClasseEspecialModel itemClasseEspecial)
        {
            const string queryPost = @"insert into TOY_ITEM_CLASSE_ESPECIAL 
                            (EMPRESA, REVENDA, ITEM_ESTOQUE, CLASSE_ESPECIAL, CLASSE_ESP_PRIORITARIA) values
                            (:empresa, :revenda, :itemEstoque, :classeEspecial, :classeEspecialPrioritaria)";

            DbContext.Execute(queryPost, itemClasseEspecial, null, true, false);
        }

        /// <summary>
        /// Finds the row by company, store and the item code it had before editing
        /// (itemEstoqueAntigo), which lets the item code itself change. For example, moving item
        /// 100 to item 200 passes itemEstoqueAntigo = 100 and a model with itemEstoque = 200.
        /// </summary>
        public void PutToyItemClasseEspecial(ToyItemClasseEspecialModel itemClasseEspecial, int itemEstoqueAntigo)
        {
            // The old item code is written into the text, while the new values and the
            // company/store key are taken from the model's bound properties.
            string queryPut =
                $@"update TOY_ITEM_CLASSE_ESPECIAL set ITEM_ESTOQUE = :itemEstoque,
                                                                CLASSE_ESPECIAL = :classeEspecial,
                                                                CLASSE_ESP_PRIORITARIA = :classeEspecialPrioritaria 
                             where EMPRESA = :empresa and REVENDA = :revenda and ITEM_ESTOQUE = {itemEstoqueAntigo}";

            DbContext.Execute(queryPut, itemClasseEspecial, null, true, false);
        }

        /// <summary>
        /// Removes the row for this company, store and item key; all three values are written into
        /// the SQL text.
        /// </summary>
        public void DeleteToyItemClasseEspecial(int empresa, int revenda, int itemEstoque)
        {
            var queryDelete = $@"delete from TOY_ITEM_CLASSE_ESPECIAL 
                             where EMPRESA = {empresa} and REVENDA = {revenda} and ITEM_ESTOQUE = {itemEstoque}";

            DbContext.Execute(queryDelete, null, null, true, false);
        }

        /// <summary>
        /// True means a row already exists for this company, store and item key, for example before
        /// an insert. The check is whether the single-row read gives back a model or null.
        /// </summary>
        public bool VerificaBanco(int empresa, int revenda, int itemEstoque)
        {
            string queryVerificaItemEstoque =
                $@"select  EMPRESA as empresa, 
                                    REVENDA as revenda, 
                                    ITEM_ESTOQUE as itemEstoque,
                                    CLASSE_ESPECIAL as classeEspecial,
                                    CLASSE_ESP_PRIORITARIA as classeEspecialPrioritaria
                               from TOY_ITEM_CLASSE_ESPECIAL
                              where EMPRESA = {empresa} and REVENDA = {revenda} and ITEM_ESTOQUE = {itemEstoque}";

            var itemClasseEspecialModel = DbContext.Obter<ToyItemClasseEspecialModel>(queryVerificaItemEstoque, null, null, null, null, false);
            return itemClasseEspecialModel != null;
        }

        /// <summary>
        /// Same existence check as VerificaBanco, but true only when the stored CLASSE_ESPECIAL is
        /// N1, N2 or N3. The prioritized column plays no part in the filter.
        /// </summary>
        public bool VerificaClasseEspecialAutomatica(int empresa, int revenda, int itemEstoque)
        {
            string queryVerificaItemClasseEspecialAuto =
                $@"select  EMPRESA as empresa, 
                                    REVENDA as revenda, 
                                    ITEM_ESTOQUE as itemEstoque,
                                    CLASSE_ESPECIAL as classeEspecial,
                                    CLASSE_ESP_PRIORITARIA as classeEspecialPrioritaria
                              from  TOY_ITEM_CLASSE_ESPECIAL
                             where  EMPRESA = {empresa} 
                               and  REVENDA = {revenda}
                               and  ITEM_ESTOQUE = {itemEstoque}
                               and (CLASSE_ESPECIAL = 'N1'
                                or  CLASSE_ESPECIAL = 'N2'
                                or  CLASSE_ESPECIAL = 'N3')";

            var itemClasseEspecialModel = Conexao.GetInstance().Obter<ToyItemClasseEspecialModel>(queryVerificaItemClasseEspecialAuto, false);
            return itemClasseEspecialModel != null;
        }

        /// <summary>
        /// Returns the effective class for one item. It gives the prioritized class when that holds
        /// a real value, otherwise the regular class, and an empty string when the item has no row.
        /// </summary>
        public string RetornaClasseEspecialItem(int empresa, int revenda, int itemEstoque)
        {
            var classeEspecial = "";

            string querySccItem =
                $@"select CLASSE_ESPECIAL as classeEspecial,
                                   CLASSE_ESP_PRIORITARIA as classeEspecialPrioritaria
                              from TOY_ITEM_CLASSE_ESPECIAL
                             where EMPRESA = {empresa}
                               and REVENDA = {revenda}
                               and ITEM_ESTOQUE = {itemEstoque}";

            DataSet dsClasseEspecial = Conexao.GetInstance().GetData(querySccItem, null, false);
            // Only the first row is read; company, store and item form the lookup key.
            if (dsClasseEspecial.Tables[0].Rows.Count > 0)
            {
                // A null column comes back as DBNull, whose ToString() is empty, so it fails the
                // length test. A value of exactly two spaces also falls back. For example,
                // prioritized "  " with regular "N2" returns "N2", while a single space has length
                // 1, is kept and is returned.
                if (dsClasseEspecial.Tables[0].Rows[0]["classeEspecialPrioritaria"].ToString().Length > 0 &&
                    dsClasseEspecial.Tables[0].Rows[0]["classeEspecialPrioritaria"].ToString() != "  ")
                {
                    classeEspecial = dsClasseEspecial.Tables[0].Rows[0]["classeEspecialPrioritaria"].ToString();
                }
                else
                {
                    classeEspecial = dsClasseEspecial.Tables[0].Rows[0]["classeEspecial"].ToString();
                }
            }

            return classeEspecial;
        }

        #region Relatório

        /// <summary>
        /// Header text shown on every report page. CarregaCabecalho loads it once per report and
        /// hands it to the page-event object.
        /// </summary>
        private sealed class DadosCabecalho
        {
            public string Concessionaria { get; set; }
            public string RazaoSocial { get; set; }
        }

        /// <summary>
        /// iText page-event handler that paints the fixed header, column headings, two rules and
        /// the page number on each page. OnOpenDocument must run before OnEndPage, since it sets
        /// the font, content byte and template that OnEndPage uses.
        /// </summary>
        private sealed class ToyItemClasseEspecialRelatorioITextEvents : PdfPageEventHelper
        {
            public ToyItemClasseEspecialRelatorioITextEvents(DadosCabecalho dadosCabecalho)
            {
                this.dadosCabecalho = dadosCabecalho;
            }

            /// <summary>
            /// Runs once when the document opens. The base font is the built-in Helvetica with
            /// Windows-1252 encoding and is not embedded in the PDF.
            /// </summary>
            public override void OnOpenDocument(PdfWriter writer, Document document)
            {
                try
                {
                    bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);

                    cb = writer.DirectContent;
                    // A 50 by 50 point template, stamped just right of the page-number text on
                    // each page.
                    footerTemplate = cb.CreateTemplate(50, 50);
                }
                catch (DocumentException)
                {
                }
                catch (IOException)
                {
                }
            }

            /// <summary>
            /// Set in the constructor and read on every page; null names print as empty strings.
            /// </summary>
            public DadosCabecalho dadosCabecalho;

            /// <summary>
            /// iText calls this after each page is laid out. Everything here is drawn at absolute
            /// coordinates inside the 80-point top margin and 40-point bottom margin set in
            /// GeraRelatorioPdf.
            /// </summary>
            public override void OnEndPage(PdfWriter writer, Document document)
            {
                base.OnEndPage(writer, document);

                // In each row of this ten-column grid the colspans add up to 10: 8 + 2 for company
                // name and time, 8 + 1 + 1 for legal name and two blanks, then 10 for the title.
                PdfPTable tableCabecalho = new PdfPTable(10)
                {
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    TotalWidth = 565f,
                    LockedWidth = true
                };

                // Column headings use the same 2 + 5 + 1 + 2 split as the data rows in
                // GeraRelatorioPdf, so each heading sits over its column.
                PdfPTable tabelaClasseEspecial = new PdfPTable(10)
                {
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    TotalWidth = 565f,
                    LockedWidth = true
                };

                Font fTab = new Font { Size = 8 };
                Font fTabPequena = new Font { Size = 10 };
                Font fTituloRelatorio = new Font { Size = 14 };

                PdfPCell vazia = new PdfPCell(new Paragraph())
                {
                    Border = 0,
                    FixedHeight = 15f
                };

                tableCabecalho.AddCell(new PdfPCell(new Paragraph(dadosCabecalho.Concessionaria ?? string.Empty, fTabPequena))
                {
                    Rowspan = 1,
                    Colspan = 8,
                    Border = 0
                });
                // Print time is taken fresh for each page and formatted with the current culture.
                tableCabecalho.AddCell(new PdfPCell(new Paragraph(DateTime.Now.ToString(), fTabPequena))
                {
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 0,
                    HorizontalAlignment = Element.ALIGN_RIGHT
                });
                tableCabecalho.AddCell(new PdfPCell(new Paragraph(dadosCabecalho.RazaoSocial ?? string.Empty, fTabPequena))
                {
                    Rowspan = 1,
                    Colspan = 8,
                    Border = 0
                });
                tableCabecalho.AddCell(vazia);
                tableCabecalho.AddCell(vazia);
                tableCabecalho.AddCell(new PdfPCell(new Paragraph("Relatório de Itens Classe Especial - CADA0670", fTituloRelatorio))
                {
                    Rowspan = 1,
                    Colspan = 10,
                    Border = 0,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    VerticalAlignment = Element.ALIGN_CENTER
                });

                // Linha abaixo do cabecalho do pdf
                cb.MoveTo(13f, document.PageSize.Height - 59);
                // On A4 (842 points high) this rule sits at y = 783 and runs from x = 13 to 582,
                // between the header block and the column headings.
                cb.LineTo(document.PageSize.Width - 13, document.PageSize.Height - 59);
                cb.Stroke();

                PdfPCell prdGrupo = new PdfPCell(new Paragraph("Produto", fTab))
                {
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 0,
                    FixedHeight = 15F
                };
                PdfPCell descricao = new PdfPCell(new Paragraph("Descrição", fTab))
                {
                    Rowspan = 1,
                    Colspan = 5,
                    Border = 0,
                    FixedHeight = 15f
                };
                PdfPCell classeEspecial = new PdfPCell(new Paragraph("SCC", fTab))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 0,
                    FixedHeight = 15F
                };
                PdfPCell classeEspecialPrioritaria = new PdfPCell(new Paragraph("SCC Prioritária", fTab))
                {
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 0,
                    FixedHeight = 15F
                };

                tabelaClasseEspecial.AddCell(prdGrupo);
                tabelaClasseEspecial.AddCell(descricao);
                tabelaClasseEspecial.AddCell(classeEspecial);
                tabelaClasseEspecial.AddCell(classeEspecialPrioritaria);

                // Linha abaixo do cabecalho de itens
                cb.MoveTo(13f, document.PageSize.Height - 75);
                // Second rule, at y = 767 on A4, under the column headings and just above where
                // body content starts 80 points from the top (y = 762).
                cb.LineTo(document.PageSize.Width - 13, document.PageSize.Height - 75);
                cb.Stroke();

                // Texto do rodapé
                string textoRodape = "Página " + writer.PageNumber;

                cb.BeginText();
                cb.SetFontAndSize(bf, 8);
                // Starts the text 50 points in from the right edge and 30 up from the bottom, that
                // is x = 545, y = 30 on A4, inside the 40-point bottom margin.
                cb.SetTextMatrix(document.PageSize.GetRight(50), document.PageSize.GetBottom(30));

                cb.ShowText(textoRodape);
                cb.EndText();

                // Width of the page text in the 8-point font, so the template lands right where
                // the text ends.
                float len = bf.GetWidthPoint(textoRodape, 8);
                cb.AddTemplate(footerTemplate, document.PageSize.GetRight(50) + len, document.PageSize.GetBottom(30));

                // WriteSelectedRows draws at absolute positions and needs a total width. Taken
                // from the page size, this is 575 points on A4, so the header spans x = 10 to 585
                // starting 10 points below the top edge.
                tableCabecalho.TotalWidth = document.PageSize.Width - 20f;
                tableCabecalho.WidthPercentage = 100f;
                // Rows 0 to -1 means all rows of the table.
                tableCabecalho.WriteSelectedRows(0, -1, 10, document.PageSize.Height - 10, writer.DirectContent);

                // Gives 565 points on A4 starting at x = 15, the same span as the body table
                // between the 15-point side margins, so headings line up with data columns. The
                // top edge is at y = 782.
                tabelaClasseEspecial.TotalWidth = document.PageSize.Width - 30f;
                tabelaClasseEspecial.WidthPercentage = 100f;
                tabelaClasseEspecial.WriteSelectedRows(0, -1, 15, document.PageSize.Height - 60, writer.DirectContent);
            }

            private PdfTemplate footerTemplate;
            private BaseFont bf;
            /// <summary>
            /// Writer's direct content, shared by OnOpenDocument and OnEndPage.
            /// </summary>
            private PdfContentByte cb;
        }

        /// <summary>
        /// Checks the filters, loads the rows and builds the PDF, then returns it as Base64 text
        /// with the file name.
        /// </summary>
        public ToyItemClasseEspecialRelatorioArquivo GeraRelatorioItemClasseEspecialBase64(int empresa, int revenda)
        {
            ValidaFiltros(empresa, revenda);

            var dadosRelatorio = GetToyItemClasseEspecial(empresa, revenda);

            var pdf = GeraRelatorioPdf(empresa, revenda, dadosRelatorio);

            return new ToyItemClasseEspecialRelatorioArquivo
            {
                NomeArquivo = RetornaNomeArquivo(empresa, revenda),
                Arquivo = Convert.ToBase64String(pdf)
            };
        }

        /// <summary>
        /// Same steps as the Base64 variant, but hands back the raw PDF bytes.
        /// </summary>
        public ToyItemClasseEspecialRelatorioArquivo GeraRelatorioItemClasseEspecialByte(int empresa, int revenda)
        {
            ValidaFiltros(empresa, revenda);

            var dadosRelatorio = GetToyItemClasseEspecial(empresa, revenda);

            var pdf = GeraRelatorioPdf(empresa, revenda, dadosRelatorio);

            return new ToyItemClasseEspecialRelatorioArquivo
            {
                NomeArquivo = RetornaNomeArquivo(empresa, revenda),
                Arquivo = pdf
            };
        }
        #endregion

        /// <summary>
        /// Adds a message when company or store is zero. RaiseBeltaroException is then called with
        /// 412 Precondition Failed whether or not a message was added, so the outcome for an empty
        /// list rests on ExceptionList.
        /// </summary>
        private void ValidaFiltros(int empresa, int revenda)
        {
            var ex = new ExceptionList();
            if (empresa == 0 || revenda == 0)
            {
                ex.AddMessage("Empresa/Revenda deve ser informada");
            }
            ex.RaiseBeltaroException(HttpStatusCode.PreconditionFailed, null);
        }

        /// <summary>
        /// Builds the download name from the report code, the two filters and the current time as
        /// ddMMyy_HHmmss. For empresa 1 and revenda 2 it begins
        /// RelatorioItemClasseEspecial_CADA0670_1_2_ and ends with the stamp and .pdf. Two calls
        /// within the same second produce the same name.
        /// </summary>
        private string RetornaNomeArquivo(int empresa, int revenda)
        {
            string codRelatorio = "CADA0670";

            string nomeArquivo =
                $"RelatorioItemClasseEspecial_{codRelatorio}_{empresa}_{revenda}_{DateTime.Now:ddMMyy_HHmmss}.pdf";

            return nomeArquivo;
        }

        /// <summary>
        /// Reads the store's dealer name and legal name through DadosRevendaModulo for the page
        /// header.
        /// </summary>
        private DadosCabecalho CarregaCabecalho(int empresa, int revenda)
        {
            var loja = new DadosRevendaModulo()
                .Get(empresa, revenda);

            return new DadosCabecalho
            {
                Concessionaria = loja.Concessionaria,
                RazaoSocial = loja.RazaoSocial
            };
        }

        /// <summary>
        /// Renders the rows into an A4 PDF in memory and returns its bytes. Header data is loaded
        /// first, and the event handler is attached before Open so its OnOpenDocument prepares the
        /// font for every page.
        /// </summary>
        private byte[] GeraRelatorioPdf(int empresa, int revenda, List<ToyItemClasseEspecialDetalhesModel> dadosRelatorio)
        {
            var cabecalho = CarregaCabecalho(empresa, revenda);
            using var ms = new MemoryStream();
            // A4 with 15-point side margins, 80 points at the top for the event-drawn header and
            // 40 at the bottom for the page number. 595 - 15 - 15 leaves the 565 points the body
            // table is locked to.
            using var document = new Document(PageSize.A4, 15, 15, 80, 40);
            try
            {
                var relatorioEvents = new ToyItemClasseEspecialRelatorioITextEvents(cabecalho);

                PdfWriter writer = PdfWriter.GetInstance(document, ms);
                // This must be set before document.Open(); otherwise OnOpenDocument is missed and
                // OnEndPage has no font or content to draw with.
                writer.PageEvent = relatorioEvents;
                document.Open();

                // Locked to 565 points so it fills the width between the side margins. A long list
                // flows onto further pages, where the page events redraw the headings.
                PdfPTable table = new PdfPTable(10)
                {
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    TotalWidth = 565f,
                    LockedWidth = true
                };

                Font fTabPeq = new Font { Size = 7 };
                Font fTab = new Font { Size = 8 };
                PdfPCell vazia = new PdfPCell(new Paragraph())
                {
                    Border = 0,
                    FixedHeight = 15f
                };

                // Full-width horizontal rule placed after the last item, across all 10 columns.
                PdfPCell linha = new PdfPCell(new Paragraph(new Chunk(
                    new LineSeparator(0f, 100f, BaseColor.BLACK, Element.ALIGN_CENTER, 6)
                )))
                {
                    // Border value 1 is the top-edge flag in iText's Rectangle, so this cell also
                    // draws a line along its top.
                    Border = 1,
                    Colspan = 10,
                    FixedHeight = 5f
                };

                // Each item adds one row of four cells with colspans 2 + 5 + 1 + 2 = 10. An empty
                // list adds no rows, leaving only the rule and a count of 0.
                foreach (var item in dadosRelatorio)
                {
                    PdfPCell itemEstoque = new PdfPCell(new Paragraph(item.itemEstoquePub, fTabPeq))
                    {
                        Border = 0,
                        Colspan = 2,
                        FixedHeight = 15f
                    };

                    // With FixedHeight 15, a description needing more than one line of this
                    // 7-point font is cut off instead of the row growing.
                    PdfPCell desItemEstoque = new PdfPCell(new Paragraph(item.desItemEstoque, fTabPeq))
                    {
                        Border = 0,
                        Colspan = 5,
                        FixedHeight = 15f
                    };

                    PdfPCell classeEspecial = new PdfPCell(new Paragraph(item.classeEspecial, fTabPeq))
                    {
                        Border = 0,
                        Colspan = 1,
                        FixedHeight = 15f
                    };

                    PdfPCell classeEspecialPrioritaria = new PdfPCell(new Paragraph(item.classeEspecialPrioritaria, fTabPeq))
                    {
                        Border = 0,
                        Colspan = 2,
                        FixedHeight = 15f
                    };

                    table.AddCell(itemEstoque);
                    table.AddCell(desItemEstoque);
                    table.AddCell(classeEspecial);
                    table.AddCell(classeEspecialPrioritaria);
                }

                table.AddCell(linha);

                PdfPCell qtdTextoItens = new PdfPCell(new Paragraph("Quantidade de Itens:", fTab))
                {
                    Colspan = 5,
                    FixedHeight = 15f,
                    HorizontalAlignment = Element.ALIGN_RIGHT,
                    Border = 0
                };

                PdfPCell qtdItens = new PdfPCell(new Paragraph(dadosRelatorio.Count.ToString(), fTab))
                {
                    Colspan = 2,
                    FixedHeight = 15f,
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    Border = 0
                };

                // Totals row: blank 1 + blank 1 + label 5 + count 2 + blank 1 = 10 columns. The
                // right-aligned label ends at column 7 and the count follows it.
                table.AddCell(vazia);
                table.AddCell(vazia);
                table.AddCell(qtdTextoItens);
                table.AddCell(qtdItens);
                table.AddCell(vazia);

                document.Add(table);
                // Closing writes out the finished PDF. MemoryStream.ToArray still returns the data
                // even after the stream itself has been closed.
                document.Close();
                return ms.ToArray();
            }
            catch (Exception e)
            {
                // Callers receive a plain Exception that carries only the original message.
                throw new Exception(e.Message);
            }
        }

    }
}
