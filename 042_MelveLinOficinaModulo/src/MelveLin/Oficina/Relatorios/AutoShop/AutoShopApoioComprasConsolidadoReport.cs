/*
 * Builds a landscape A4 PDF listing, group by group and product by product, the current stock and
 * the sales quantity of each product across a set of empresa.revenda columns, and returns the file
 * as a byte array. GeraRelatorio fills the static DadosRelatorio state with the column count and
 * relative widths, gets a flat list of body cells from MontaTabelaRelatorio, then opens the
 * document. The page-event class reads the same static state to add a title and column-header row
 * when each page starts. When each page ends, it writes the company, date, period and page block
 * near the top and a rule with the user name near the bottom. Because that state is static,
 * GeraRelatorio holds a class-wide lock for the whole build.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelveLin.DTO.Models.Geral.RelatoriosApollo;
using MelveLin.DTO.Models.Oficina.Relatorios.AutoShop;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra;
using MelveLin.Oficina.Relatorios.AutoShop.Modulo;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace MelveLin.Oficina.Relatorios.AutoShop
{
    public class AutoShopApoioComprasConsolidadoReport
    {
        /// <summary>
        /// Helvetica with CP1252 encoding, not embedded in the PDF; it is shared by both static
        /// fonts below.
        /// </summary>
        private static readonly BaseFont bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);

        /// <summary>
        /// Class-wide lock used by GeraRelatorio, because every report build reads and writes the
        /// static DadosRelatorio fields.
        /// </summary>
        private static readonly object travaRelatorio = new();

        /// <summary>
        /// 10 pt font for the page title and the top information block.
        /// </summary>
        private static readonly Font fontH1 =
            new Font(bf)
            {
                Size = 10,
                Color = BaseColor.BLACK
            };

        /// <summary>
        /// 8 pt font for product headers and for every cell built by RetornaColunaTabela with the
        /// default style.
        /// </summary>
        private static readonly Font fontH2 =
            new Font(bf)
            {
                Size = 8,
                Color = BaseColor.BLACK
            };

        #region Classes auxiliares

        /// <summary>
        /// Static state shared by the table builder, GeraRelatorio and the page events, so its
        /// values belong to whichever build currently holds travaRelatorio.
        /// </summary>
        public static class DadosRelatorio
        {
            /// <summary>
            /// The report's column definitions; OnStartPage reads it to write one header cell per
            /// entry.
            /// </summary>
            public static List<FiltroRelatorioBaseModel> filtroRelatorio;
            /// <summary>
            /// Column count used for the body table and for the tables built in OnStartPage; it
            /// equals FiltroRelatorio.Count.
            /// </summary>
            public static int nroColunas;

            /// <summary>
            /// Relative column widths, one per column; PdfPTable.SetWidths needs exactly nroColunas
            /// entries.
            /// </summary>
            public static float[] larguraColunas;

            /// <summary>
            /// Default cell style, used whenever RetornaColunaTabela gets no style.
            /// MontaTabelaRelatorio changes its CorDeFundo while it runs, and the changed colour
            /// stays in place for later calls, including the column headers drawn in OnStartPage.
            /// </summary>
            public static DadosCelula dadosCelula = new()
            {
                Fonte = fontH2,
                AlinhamentoHorizontal = Element.ALIGN_CENTER,
                AlinhamentoVertical = Element.ALIGN_MIDDLE,
                CorDeFundo = BaseColor.WHITE,
                EspessuraBorda = 0,
                CorBordaEsquerda = BaseColor.BLACK,
                TamanhoBordaEsquerda = 0.5f,
                CorBordaDireita = BaseColor.BLACK,
                TamanhoBordaDireita = 0.5f,
                TamanhoBordaTop = 0.5f,
                TamanhoBordaBottom = 0.5f
            };
        }

        /// <summary>
        /// Style values that RetornaColunaTabela copies one to one onto a PdfPCell.
        /// </summary>
        public class DadosCelula
        {
            public Font Fonte { get; set; }
            public int AlinhamentoHorizontal { get; set; }
            public int AlinhamentoVertical { get; set; }
            public BaseColor CorDeFundo { get; set; }

            /// <summary>
            /// Goes to the cell's Border property, not to a border width; the widths are set
            /// separately below.
            /// </summary>
            public int EspessuraBorda { get; set; }

            public BaseColor CorBordaEsquerda { get; set; }
            public float TamanhoBordaEsquerda { get; set; }
            public BaseColor CorBordaDireita { get; set; }
            public float TamanhoBordaDireita { get; set; }

            public float TamanhoBordaTop { get; set; }
            public float TamanhoBordaBottom { get; set; }

        }

        #endregion

        #region Borda das linhas
        /// <summary>
        /// Table event that strokes a rectangle around each row, using one colour and one line
        /// width for all rows.
        /// </summary>
        class TopBottomTableBorderMaker : IPdfPTableEvent
        {
            private readonly BaseColor _borderColor;

            private readonly float _borderWidth;

            /// <summary>
            /// Constructor for the top/bottom table border maker.
            /// </summary>
            /// <param name="borderColor">The border color.</param>
            /// <param name="borderWidth">The border width.</param>
            public TopBottomTableBorderMaker(BaseColor borderColor, float borderWidth)
            {
                _borderColor = borderColor;
                _borderWidth = borderWidth;
            }

            /// <summary>
            /// Draws a top/bottom border on each row of the table.
            /// </summary>
            /// <param name="table">The table requesting the callback.</param>
            /// <param name="widths">Precalculated column widths, relative to the table coordinates.</param>
            /// <param name="heights">Precalculated row heights, relative to the table coordinates.</param>
            /// <param name="headerRows">The number of header rows.</param>
            /// <param name="rowStart">The row index start (always the start of the body).</param>
            /// <param name="canvases">Direct content objects, either backgrounds, text, or lines.</param>
            public void TableLayout(PdfPTable table, float[][] widths, float[] heights, int headerRows, int rowStart, PdfContentByte[] canvases)
            {
                // Draws on the line canvas, which iText paints above cell backgrounds.
                var borders = canvases[PdfPTable.LINECANVAS];
                // SaveState and RestoreState around the drawing keep this line width and stroke
                // colour from affecting later drawing on the same canvas.
                borders.SaveState();
                borders.SetLineWidth(_borderWidth);
                borders.SetColorStroke(_borderColor);
                var rowIndex = 0;

                // widths holds one array of column x positions per row, and heights holds one more
                // y position than there are rows, so rowIndex + 1 stays in range.
                foreach (var rowWidths in widths)
                {
                    // The first and last x positions of the row give its left edge and full width.
                    var left = rowWidths[0];
                    var width = rowWidths[rowWidths.Length - 1] - left;
                    var bottom = heights[rowIndex];
                    // Row y positions run down the page, so this height can be negative; Rectangle
                    // still spans the row between the two y values.
                    var height = heights[rowIndex + 1] - bottom;
                    borders.Rectangle(left, bottom, width, height);
                    borders.Stroke();
                    rowIndex++;
                }
                borders.RestoreState();
            }
        }
        #endregion

        /// <summary>
        /// Monta o texto de uma celula
        /// </summary>
        /// <param name="texto"></param>
        /// <param name="dadosCelula"></param>
        /// <param name="alturaFixa"></param>
        /// <returns></returns>
        public static PdfPCell RetornaColunaTabela(
            string texto,
            DadosCelula dadosCelula = null,
            float? alturaFixa = null
        )
        {
            // With no style given, the shared default is used, so any change made to
            // DadosRelatorio.dadosCelula applies to every such call from then on.
            dadosCelula ??= DadosRelatorio.dadosCelula;

            var celulaTabela = new PdfPCell(
                new Phrase(
                    texto,
                    dadosCelula.Fonte
                )
            )
            {
                HorizontalAlignment = dadosCelula.AlinhamentoHorizontal,
                VerticalAlignment = dadosCelula.AlinhamentoVertical,
                BackgroundColor = dadosCelula.CorDeFundo,
                Border = dadosCelula.EspessuraBorda,
                BorderColorLeft = dadosCelula.CorBordaEsquerda,
                BorderWidthLeft = dadosCelula.TamanhoBordaEsquerda,
                BorderColorRight = dadosCelula.CorBordaDireita,
                BorderWidthRight = dadosCelula.TamanhoBordaDireita,
                BorderWidthTop = dadosCelula.TamanhoBordaTop,
                BorderWidthBottom = dadosCelula.TamanhoBordaBottom
            };

            // The fixed height is set only when a value is given; otherwise the cell grows to fit
            // its text.
            if (alturaFixa.HasValue)
            {
                celulaTabela.FixedHeight = (float)alturaFixa;
            }

            return celulaTabela;
        }

        /// <summary>
        /// Monta o cabelho do relatório
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="dtaInicial"></param>
        /// <param name="dtaFinal"></param>
        /// <returns></returns>
        public static List<PdfPCell> MontaCabecalhoRelatorio(int empresa, int revenda, DateTime dtaInicial, DateTime dtaFinal)
        {
            // Looks up the display name for the given empresa and revenda; the method runs once
            // per page, so this lookup repeats on every page.
            var GerRR = new GerRevendaModulo();
            string nomeFantasia = GerRR.RetornaNomeFantasia(empresa, revenda);
            // With empresa 1 and revenda 2, the text starts with "1.2 - ", followed by the name.
            string dadosEmpresa = $"{empresa}.{revenda} - {nomeFantasia}";

            // Returns four cells meant for a three-column table. The first three fill one row:
            // company, the "Data:" label and the timestamp. The period cell starts the next row,
            // which OnEndPage completes with a two-column page-number cell.
            var linhaTabela = new List<PdfPCell>
            {
                //LINHA 1 : Empresa, data, período
                new(new Paragraph("Empresa: " + dadosEmpresa, fontH1))
                {
                    Border = 0,
                    Colspan = 1,
                    Rowspan = 1,
                    VerticalAlignment = Element.ALIGN_CENTER,
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    FixedHeight = 16,
                },
                new(new Paragraph("Data: ", fontH1))
                {
                    Border = 0,
                    Colspan = 1,
                    Rowspan = 1,
                    VerticalAlignment = Element.ALIGN_CENTER,
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    FixedHeight = 16,
                }

             };

            // Read on every call, so each page shows the time its footer block was built.
            DateTime data = DateTime.Now;
            linhaTabela.Add(new(new Paragraph(data.ToString("dd/MM/yyyy HH:mm:ss"), fontH1))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_CENTER,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16,
            });

            // Both dates are formatted as day/month/year, and the time is dropped.
            linhaTabela.Add(new(new Paragraph("Período: " + dtaInicial.ToString("dd/MM/yyyy") + " a " + dtaFinal.ToString("dd/MM/yyyy"), fontH1))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_CENTER,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16,
            });

            return linhaTabela;
        }

        /// <summary>
        /// Metodo para montar a tabela do relatório
        /// </summary>
        /// <param name="relatorio"></param>
        public static List<PdfPCell> MontaTabelaRelatorio(AutoShopApoioComprasConsolidadoRelatorioModel relatorio)
        {

            var modulo = new AutoShopApoioComprasConsolidadoModulo();
            // Cells are returned in row order; the body table starts a new row every nroColunas
            // cells.
            var linhaTabela = new List<PdfPCell>();

            // Bold 9 pt font, built from the Helvetica family rather than the shared base font;
            // used only for group header cells.
            var fontGrupo = new Font(Font.HELVETICA, 9, Font.BOLD);

            // Key 0 produces the stock row and key 1 the sales row for each product, in that
            // order. The Total column and the per-column branches test these keys.
            var tiposCalcEstq = new Dictionary<int, string>() {
                { 0, "Estq.Atual" },
                { 1, "Vendas" }
            };

            // One section per distinct DesGrupo, in order of first appearance in the data.
            var grupoEstoque = relatorio.DadosRelatorio.GroupBy(g => g.DesGrupo);
            // Records grouped by product, so each product's records across all empresa.revenda
            // pairs are handled together.
            var agruparEstoque = relatorio.DadosRelatorio.GroupBy(x => x.ItemEstoquePub);

            // Counts the cells that have set a width so far; it is not reset per group or product,
            // so only the first nroColunas cells set widths.
            int coluna = 0;
            foreach (var item in grupoEstoque)
            {
                // Group header spanning every column, with a grey background.
                linhaTabela.Add(new(new Paragraph("GRUPO - " + item.Key, fontGrupo))
                {
                    BorderWidthLeft = 0.5f,
                    BorderWidthRight = 0.5f,
                    BorderWidthBottom = 0.5f,
                    BorderWidthTop = 0.5f,
                    Colspan = relatorio.FiltroRelatorio.Count,
                    Rowspan = 1,
                    VerticalAlignment = Element.ALIGN_CENTER,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    FixedHeight = 16,
                    BackgroundColor = new BaseColor(220, 220, 220)
                });
                // Changes the shared default style to grey; every default-style cell in this
                // method is built after the white reset below.
                DadosRelatorio.dadosCelula.CorDeFundo = new iTextSharp.text.BaseColor(220, 220, 220);

                foreach (var itemAux in agruparEstoque)
                {
                    // All records of this product, one per empresa.revenda pair that holds it.
                    var prodRelatorio = relatorio.DadosRelatorio.FindAll(x => x.ItemEstoquePub == itemAux.Key);

                    // Each product is listed only under the group of its first record, so it
                    // appears exactly once even if its records carry different groups.
                    if (item.Key == prodRelatorio.First().DesGrupo)
                    {
                        // Running totals for this product only: the stock row adds
                        // QuantidadeDisponivel and the sales row adds QtdSaida.
                        double totalEstoqueAtual = 0, totalVendas = 0;

                        // Product header spanning all columns, showing the description and the
                        // ItemEstoquePub reference.
                        linhaTabela.Add(new(new Paragraph("PRODUTO - " + prodRelatorio.First().DesItemEstoque + " - REF: " + prodRelatorio.First().ItemEstoquePub, fontH2))
                        {
                            BorderWidthLeft = 0.5f,
                            BorderWidthRight = 0.5f,
                            BorderWidthBottom = 0.5f,
                            BorderWidthTop = 0.5f,
                            Colspan = relatorio.FiltroRelatorio.Count,
                            Rowspan = 1,
                            VerticalAlignment = Element.ALIGN_CENTER,
                            HorizontalAlignment = Element.ALIGN_LEFT,
                            FixedHeight = 16,
                            BackgroundColor = new BaseColor(220, 220, 220)
                        });
                        // Data cells built after this point use a white background through the
                        // shared default style.
                        DadosRelatorio.dadosCelula.CorDeFundo = BaseColor.WHITE;

                        //estoque atual ou vendas
                        foreach (var tipoCalcEstq in tiposCalcEstq)
                        {
                            //loop nas colunas do relatorio
                            foreach (var colunaRelatorio in relatorio.FiltroRelatorio)
                            {
                                //Tipo
                                if (colunaRelatorio.Field == "Tipo")
                                {
                                    // First column of the row, holding the label "Estq.Atual" or
                                    // "Vendas".
                                    linhaTabela.Add(RetornaColunaTabela(tipoCalcEstq.Value));
                                    // Only the first nroColunas cells written set larguraColunas,
                                    // one per FiltroRelatorio entry. Those cells are the
                                    // "Estq.Atual" row of the first product. If there are no
                                    // products, the array keeps the values set in GeraRelatorio.
                                    if (coluna < DadosRelatorio.nroColunas)
                                    {
                                        DadosRelatorio.larguraColunas[coluna] = colunaRelatorio.Width;
                                        coluna++;
                                    }

                                }
                                //total 
                                else if (colunaRelatorio.Field == "Total")
                                {
                                    // Shows the running total of the empresa.revenda columns
                                    // already passed in this row. With columns Tipo, 1.2, 1.3,
                                    // Total and stock values 5 and 3, the stock row shows 8; a
                                    // Total placed before those columns would show 0.
                                    if (tipoCalcEstq.Key == 0)
                                    {
                                        linhaTabela.Add(RetornaColunaTabela(totalEstoqueAtual.ToString()));

                                        if (coluna < DadosRelatorio.nroColunas)
                                        {
                                            // Total columns always take width 100, the same value
                                            // GeraRelatorio pre-fills.
                                            DadosRelatorio.larguraColunas[coluna] = 100;
                                            coluna++;
                                        }
                                    }
                                    else if (tipoCalcEstq.Key == 1)
                                    {
                                        linhaTabela.Add(RetornaColunaTabela(totalVendas.ToString()));
                                        if (coluna < DadosRelatorio.nroColunas)
                                        {
                                            DadosRelatorio.larguraColunas[coluna] = 100;
                                            coluna++;
                                        }
                                    }
                                }
                                //empresa 
                                else
                                {
                                    // Any other Field is read as "empresa.revenda", so "1.2" gives
                                    // empresa 1 and revenda 2. A Field that is not numeric or has
                                    // no dot throws here, and GeraRelatorio catches the error and
                                    // rethrows it as its own exception.
                                    string[] campos = colunaRelatorio.Field.Split('.');
                                    var empresa = int.Parse(campos[0]);
                                    var revenda = int.Parse(campos[1]);

                                    // Null when this empresa.revenda pair has no record for the
                                    // product.
                                    var itemEstoqueAux = prodRelatorio.Find(x => x.ItemEstoquePub == itemAux.Key && x.Empresa == empresa && x.Revenda == revenda);

                                    if (tipoCalcEstq.Key == 0)
                                    {
                                        // Takes QuantidadeDisponivel from the first matching
                                        // record. When there is no match, the cell shows "0" and
                                        // the total grows by 0.
                                        var qtdDisponivel = relatorio.DadosRelatorio.Find(x => x.ItemEstoquePub == itemEstoqueAux?.ItemEstoquePub && x.Empresa == empresa && x.Revenda == revenda)?.QuantidadeDisponivel;
                                        totalEstoqueAtual += qtdDisponivel ?? 0;
                                        linhaTabela.Add(RetornaColunaTabela(qtdDisponivel is null ? "0" : qtdDisponivel.ToString(), null));

                                        if (coluna < DadosRelatorio.nroColunas)
                                        {
                                            DadosRelatorio.larguraColunas[coluna] = colunaRelatorio.Width;
                                            coluna++;
                                        }
                                    }
                                    else if (tipoCalcEstq.Key == 1)
                                    {
                                        // Same lookup as the stock row, but it reads QtdSaida for
                                        // the sales row.
                                        var totalVenda = relatorio.DadosRelatorio.Find(x => x.ItemEstoquePub == itemEstoqueAux?.ItemEstoquePub && x.Empresa == empresa && x.Revenda == revenda)?.QtdSaida;
                                        totalVendas += totalVenda ?? 0;
                                        linhaTabela.Add(RetornaColunaTabela(totalVenda is null ? "0" : totalVenda.ToString(), null));

                                        if (coluna < DadosRelatorio.nroColunas)
                                        {
                                            DadosRelatorio.larguraColunas[coluna] = colunaRelatorio.Width;
                                            coluna++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // With no data, the list is empty and the body table has no rows.
            return linhaTabela;
        }

        /// <summary>
        /// Gera o relatório
        /// </summary>
        /// <param name="relatorio"></param>
        /// <returns></returns>
        public byte[] GeraRelatorio(AutoShopApoioComprasConsolidadoRelatorioModel relatorio)
        {
            // The lock covers the whole build, including page events, because they read the static
            // DadosRelatorio fields set below.
            lock (travaRelatorio)
            using (var stream = new MemoryStream())
            {
                // Landscape A4 with 15 pt side margins. The 80 pt top margin holds the block
                // OnEndPage writes at 30 pt below the page top, and the 70 pt bottom margin holds
                // the rule and user name.
                using (var doc = new Document(PageSize.A4.Rotate(), 15, 15, 80, 70))
                {
                    try
                    {
                        // Widths are pre-filled here so the page-start tables have valid widths
                        // even when the data has no product: Total columns get 100 and every other
                        // column its own Width.
                        DadosRelatorio.nroColunas = relatorio.FiltroRelatorio.Count;
                        DadosRelatorio.filtroRelatorio = relatorio.FiltroRelatorio;
                        DadosRelatorio.larguraColunas = new float[DadosRelatorio.nroColunas];
                        for (int i = 0; i < DadosRelatorio.nroColunas; i++)
                            DadosRelatorio.larguraColunas[i] = relatorio.FiltroRelatorio[i].Field == "Total" ? 100 : relatorio.FiltroRelatorio[i].Width;

                        //pega as colunas da tabela
                        List<PdfPCell> linhaTabela = MontaTabelaRelatorio(relatorio);

                        //Gera o cabeçalho e rodapé em cada página do rel
                        var eventoTextoRelatorio = new AutoShopComprasConsolidadoReportTextEvents(relatorio);
                        // Registering the event before Open lets OnOpenDocument set up its canvas
                        // and font before the first page starts.
                        var writer = PdfWriter.GetInstance(doc, stream);
                        writer.PageEvent = eventoTextoRelatorio;

                        // Opening the document starts the first page, which fires OnStartPage.
                        // That handler sizes its tables from larguraColunas, so the widths must
                        // already be filled at this point.
                        doc.Open();

                        // The table uses the full printable width; on landscape A4 that is 842 −
                        // 30 = 812 pt, divided between the columns in proportion to their relative
                        // widths.
                        var body = new PdfPTable(DadosRelatorio.nroColunas)
                        {
                            HorizontalAlignment = Element.ALIGN_LEFT,
                            TotalWidth = doc.Right - doc.Left,
                            LockedWidth = true
                        };

                        // Uses the widths left by MontaTabelaRelatorio, which match those the
                        // header tables used on the first page.
                        body.SetWidths(DadosRelatorio.larguraColunas);

                        foreach (PdfPCell linha in linhaTabela)
                        {
                            // Cells fill rows left to right; spanning group and product headers
                            // each take a whole row.
                            body.AddCell(linha);
                        }

                        doc.Add(body);

                        // Close finishes the last page, firing its OnEndPage, and writes the PDF
                        // into the stream, which must happen before the bytes are read.
                        doc.Close();

                        // MemoryStream.ToArray still returns the content after the stream has been
                        // closed.
                        return stream.ToArray();
                    }
                    catch (Exception erro)
                    {
                        // Any failure during the build is rethrown with code 412, passing the
                        // original message along.
                        throw new BeltaroException("Não foi possível abrir o documento para geração do relatório", "", null, 412, erro.Message);
                    }
                }
            }
        }

        #region Cabeçalho e rodapé 
        /// <summary>
        /// Page events that add the column headers at the start of each page and the information
        /// block and footer at its end.
        /// </summary>
        public class AutoShopComprasConsolidadoReportTextEvents : PdfPageEventHelper
        {
            #region Atributos

            /// <summary>
            /// Direct content of the writer, set in OnOpenDocument and used by OnEndPage to draw
            /// the footer.
            /// </summary>
            private PdfContentByte cb;
            private PdfTemplate footerTemplate;
            /// <summary>
            /// Set in OnOpenDocument; OnEndPage needs it for the footer text and its width.
            /// </summary>
            private BaseFont bf = null;
            private readonly string NomeUsuario;
            private readonly AutoShopApoioComprasConsolidadoRelatorioModel Relatorio;

            #endregion


            /// <summary>
            /// Resolves the user name once, so every page reuses it; a null result becomes an empty
            /// string.
            /// </summary>
            public AutoShopComprasConsolidadoReportTextEvents(AutoShopApoioComprasConsolidadoRelatorioModel relatorio)
            {
                Relatorio = relatorio;
                NomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(relatorio.FiltroPesquisa.Usuario) ?? "";
            }

            /// <summary>
            /// Runs when the document opens, before the first OnStartPage, so cb, bf and the
            /// template are ready before any page ends.
            /// </summary>
            public override void OnOpenDocument(PdfWriter writer, Document document)
            {
                try
                {
                    base.OnOpenDocument(writer, document);
                    bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);

                    cb = writer.DirectContent;
                    footerTemplate = cb.CreateTemplate(100, 100);
                }
                catch (Exception erro)
                {
                    throw new BeltaroException("Não foi possível abrir o documento para geração do relatório", "", null, 412, erro.Message);
                }
            }

            /// <summary>
            /// Content added here enters the page flow ahead of the body rows, so each page starts
            /// with the title and the column headers.
            /// </summary>
            public override void OnStartPage(PdfWriter writer, Document document)
            {
                base.OnStartPage(writer, document);
                // Built with the shared column count and widths so the title lines up with the
                // body table.
                var cabecalho = new PdfPTable(DadosRelatorio.nroColunas)
                {
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    TotalWidth = document.Right - document.Left,
                    LockedWidth = true
                };

                cabecalho.SetWidths(DadosRelatorio.larguraColunas);

                cabecalho.AddCell(new PdfPCell(new Paragraph("APOIO A COMPRAS - ESTOQUE E VENDAS", fontH1))
                {
                    Border = 0,
                    Colspan = DadosRelatorio.nroColunas,
                    Rowspan = 1,
                    VerticalAlignment = Element.ALIGN_CENTER,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    FixedHeight = 18
                });

                //espaço apenas
                cabecalho.AddCell(new PdfPCell(new Paragraph(string.Empty, fontH1))
                {
                    Border = 0,
                    Colspan = DadosRelatorio.nroColunas,
                    Rowspan = 1,
                    FixedHeight = 18
                });

                document.Add(cabecalho);


                // Header row with one cell per column definition, in the same order as the body
                // cells.
                var tabelasColunas = new PdfPTable(DadosRelatorio.nroColunas)
                {
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    TotalWidth = document.Right - document.Left,
                    LockedWidth = true
                };

                tabelasColunas.SetWidths(DadosRelatorio.larguraColunas);

                foreach (var colunaRelatorio in DadosRelatorio.filtroRelatorio)
                {
                    // Uses the shared default style, so the headers take whatever background
                    // colour the table builder last set.
                    tabelasColunas.AddCell(RetornaColunaTabela(colunaRelatorio.Header));
                }

                document.Add(tabelasColunas);
            }

            public override void OnEndPage(PdfWriter writer, Document document)
            {
                base.OnEndPage(writer, document);
                // Three columns whose widths are scaled from 616:48:92 to the printable width;
                // they hold the company, the "Data:" label and the timestamp, and on the second
                // row the period and the page number.
                var linhaTabela = new PdfPTable(3)
                {
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    TotalWidth = document.Right - document.Left,
                    LockedWidth = true
                };

                linhaTabela.SetWidths(new float[] { 616, 48, 92 });
                // Rebuilt on every page, so the name lookup and the timestamp are refreshed each
                // time.
                var monteCelulas = MontaCabecalhoRelatorio(Relatorio.FiltroPesquisa.Empresa, Relatorio.FiltroPesquisa.Revenda, Relatorio.FiltroPesquisa.DtaInicial, Relatorio.FiltroPesquisa.DtaFinal);

                foreach (var linhaRelatorio in monteCelulas)
                {
                    linhaTabela.AddCell(linhaRelatorio);
                }

                // Spans the last two columns and completes the second row after the period cell.
                linhaTabela.AddCell(new PdfPCell(new Paragraph("Página: " + writer.PageNumber, fontH1))
                {
                    Border = 0,
                    Colspan = 2,
                    Rowspan = 1,
                    VerticalAlignment = Element.ALIGN_CENTER,
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    FixedHeight = 16
                });

                // Written at an absolute position 30 pt below the page top, inside the top margin;
                // on landscape A4 (595 pt tall) that is y = 565.
                linhaTabela.WriteSelectedRows(0, -1, document.Left, document.PageSize.Height - 30, writer.DirectContent);

                //rodapé com usuario
                cb.MoveTo(10, 40);
                // Horizontal rule 40 pt above the bottom edge, inset 10 pt from each side.
                cb.LineTo(document.PageSize.Width - 10, 40);
                cb.Stroke();
                cb.BeginText();
                cb.SetFontAndSize(bf, 10);

                // The text width at 10 pt is used to right-align the name.
                float textoRodape = bf.GetWidthPoint(NomeUsuario, 10);

                // The name ends 15 pt from the right edge. On a page 842 pt wide, a name 60 pt
                // wide starts at x = 842 − 75 = 767, with its baseline 27 pt above the bottom.
                cb.SetTextMatrix(document.PageSize.GetRight(15 + textoRodape), document.PageSize.GetBottom(27));
                cb.ShowText(NomeUsuario);
                cb.EndText();
                cb.AddTemplate(footerTemplate, document.PageSize.GetRight(15 + textoRodape), document.PageSize.GetBottom(27));
            }
        }
        #endregion
    }
}
