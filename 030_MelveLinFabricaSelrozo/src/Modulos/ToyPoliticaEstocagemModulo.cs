/*
 * Builds a stock-policy verification report for one company and dealer, either as an Excel
 * workbook filled from a template or as an A4 PDF. The second constructor validates the screen
 * parameters, then resolves the week period, family codes, build-year range and factory supplier
 * into private properties that every loader reads. A validation failure throws before the family,
 * year and supplier state is set. GetRelatorio picks the output format; both writers call
 * CarregaDados, which runs seven loaders in order, and the last loader needs the item codes
 * produced by the revision and campaign loaders. The analytic option lists items per group, and
 * the synthetic option prints per-group counts and the share that has available stock.
 */
using iTextSharp.text.pdf;
using iTextSharp.text;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Excel;
using System.Data;
using System.Text.RegularExpressions;
using static MelveLin.DTO.Models.Fabrica.Selrozo.ToyPoliticaEstocagemModel;
using Newtonsoft.Json;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Holds the state that all loaders share. Only the constructors set these properties; nothing
    /// else writes them afterwards, so one instance serves one report request.
    /// </summary>
    public class ToyPoliticaEstocagemModulo
    {
        /// <summary>
        /// Company code. FazSugestao and the family queries read this field, while the item loaders
        /// read Parametros.empresa; the second constructor copies that same value into it.
        /// </summary>
        private int Empresa { get; set; }
        /// <summary>
        /// Dealer code. FazSugestao matches on it, and the PDF writer passes it to the dealer-data
        /// lookup for the page header.
        /// </summary>
        private int Revenda { get; set; }
        /// <summary>
        /// Screen parameters. Only the second constructor sets them, so GetRelatorio and every
        /// loader need an instance built that way.
        /// </summary>
        private ToyPolEstParTela Parametros { get; set; }
        /// <summary>
        /// Week range returned by the period lookup. Its semanaIni and semanaFim bound the demand
        /// query, and the whole object is passed to every RetornaClassificacaoItem call.
        /// </summary>
        private PeriodoSemanas PeriodoSemanas { get; set; }
        /// <summary>
        /// Comma-separated numeric family codes, or "-1" when none were given or none parsed. The
        /// value is interpolated into an SQL IN list, so it must never be empty.
        /// </summary>
        private string Familias { get; set; }
        /// <summary>
        /// Family descriptions joined by ", ". They are printed in Excel row 4 and in the PDF page
        /// header, and the value is empty when no families were requested.
        /// </summary>
        private string DescFamilia { get; set; }
        /// <summary>
        /// Lower build-year bound for the revision kits, set one below the requested year. Together
        /// with AnoFim it forms a two-year window that the BETWEEN in the revision query includes
        /// at both ends.
        /// </summary>
        private int AnoIni { get; set; }
        private int AnoFim { get; set; }
        /// <summary>
        /// Factory supplier code taken from the parameter module. Every RetornaClassificacaoItem
        /// call receives it.
        /// </summary>
        private int FornecedorFabrica { get; set; }
        /// <summary>
        /// Switches the family selection. When true, the queries add a description LIKE filter and
        /// every returned family counts as selected. When false, a case-insensitive regex on the
        /// description decides which families count.
        /// </summary>
        private bool Lexus { get; set; }
        /// <summary>
        /// Page-event handler that draws the fixed header, the column captions and the page number
        /// on each page. The document's 120-point top margin reserves the band it draws into.
        /// </summary>
        private class ToyPoliticaEstocagemITextEvents : PdfPageEventHelper
        {
            /// <summary>
            /// Direct content layer of the writer. It is captured when the document opens and drawn
            /// on at the end of each page.
            /// </summary>
            private PdfContentByte cb;
            /// <summary>
            /// Template placed right after the page-number text on every page.
            /// </summary>
            private PdfTemplate footerTemplate;
            /// <summary>
            /// Font for the page number. OnOpenDocument creates it, so OnEndPage relies on that
            /// method having run first.
            /// </summary>
            private BaseFont bf = null;
            /// <summary>
            /// Header values supplied by GeraRelatorioPdf. They are read on every page, so every
            /// page shows the same concessionária, razão social, families and option.
            /// </summary>
            public DadosCabecalho dadosCabecalho;
            public ToyPoliticaEstocagemITextEvents(DadosCabecalho dadosCabecalho)
            {
                this.dadosCabecalho = dadosCabecalho;
            }

            /// <summary>
            /// Runs once when the document opens, before any page ends. It creates the font, the
            /// drawing layer and the 50x50 template that OnEndPage reuses on every page.
            /// </summary>
            public override void OnOpenDocument(PdfWriter writer, Document document)
            {
                try
                {
                    bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
                    cb = writer.DirectContent;
                    footerTemplate = cb.CreateTemplate(50, 50);
                }
                catch (DocumentException) { }
                catch (IOException) { }
            }

            /// <summary>
            /// Called after each page's content is laid out. It draws tables and rules at absolute
            /// positions instead of adding them to the document flow, so the header never pushes
            /// page content down; the top margin keeps the two from overlapping.
            /// </summary>
            public override void OnEndPage(PdfWriter writer, Document document)
            {
                base.OnEndPage(writer, document);
                // Ten-column header grid. The colspans in each row must add up to ten, or
                // iTextSharp carries cells over into the next row. For example, the first row is 4
                // for the concessionária, plus 4 blank cells, plus 2 for the date, which makes 10.
                PdfPTable cabecalhoTable = new PdfPTable(10)
                {
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    TotalWidth = 565,
                    LockedWidth = true
                };
                // Eight-column caption grid. Its relative widths match the data table in
                // GeraRelatorioPdf, so each caption sits above its data column.
                PdfPTable dadosCabecalhoTable = new PdfPTable(8)
                {
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    TotalWidth = 565,
                    LockedWidth = true
                };
                // Relative widths scaled to the 565-point table width. They total 185, so the
                // first column gets 30/185 of 565, about 91.6 points, and the last gets 10/185,
                // about 30.5 points.
                dadosCabecalhoTable.SetWidths(new float[] { 30f, 15f, 35f, 45f, 15f, 20f, 15f, 10f });
                Font fonteConcessionaria = new Font
                {
                    Size = 7
                };
                Font fonteDados = new Font
                {
                    Size = 8
                };
                Font fonteTitulo = new Font
                {
                    Size = 10
                };
                Font fonteSistema = new Font
                {
                    Size = 14
                };
                // Single-column blank cell with a fixed 15-point height. The same instance is
                // added repeatedly as filler to complete partly filled rows.
                PdfPCell cellLinhaVazia = new PdfPCell(new Paragraph())
                {
                    Border = 0,
                    FixedHeight = 15
                };
                PdfPCell cellConcessionaria = new PdfPCell(new Paragraph(this.dadosCabecalho.Concessionaria ?? string.Empty, fonteTitulo))
                {
                    Rowspan = 1,
                    Colspan = 4,
                    Border = 0
                };
                // Current date and time formatted with the thread's culture. Because the cell is
                // built inside OnEndPage, each page shows the moment that page was finished.
                PdfPCell cellData = new PdfPCell(new Paragraph(DateTime.Now.ToString(), fonteTitulo))
                {
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 0,
                    HorizontalAlignment = Element.ALIGN_RIGHT
                };
                // First header row: concessionária (4 columns), four blank cells and the
                // right-aligned date (2 columns), which fills all ten columns.
                cabecalhoTable.AddCell(cellConcessionaria);
                cabecalhoTable.AddCell(cellLinhaVazia);
                cabecalhoTable.AddCell(cellLinhaVazia);
                cabecalhoTable.AddCell(cellLinhaVazia);
                cabecalhoTable.AddCell(cellLinhaVazia);
                cabecalhoTable.AddCell(cellData);
                PdfPCell cellRazaoSocial = new PdfPCell(new Paragraph(this.dadosCabecalho.RazaoSocial ?? string.Empty, fonteTitulo))
                {
                    Rowspan = 1,
                    Colspan = 4,
                    Border = 0
                };
                // Second header row: razão social (4 columns) plus six blank cells, which makes
                // 10.
                cabecalhoTable.AddCell(cellRazaoSocial);
                cabecalhoTable.AddCell(cellLinhaVazia);
                cabecalhoTable.AddCell(cellLinhaVazia);
                cabecalhoTable.AddCell(cellLinhaVazia);
                cabecalhoTable.AddCell(cellLinhaVazia);
                cabecalhoTable.AddCell(cellLinhaVazia);
                cabecalhoTable.AddCell(cellLinhaVazia);
                // Report title spanning the full ten columns, centred in the largest of the four
                // fonts.
                PdfPCell cellNomeRelatorio = new PdfPCell(new Paragraph("Verificação Política de Estocagem - TOY", fonteSistema))
                {
                    Rowspan = 1,
                    Colspan = 10,
                    Border = 0,
                    HorizontalAlignment = PdfPCell.ALIGN_CENTER,
                    VerticalAlignment = PdfPCell.ALIGN_CENTER,
                };
                cabecalhoTable.AddCell(cellNomeRelatorio);
                // Horizontal rule 60 points below the top edge, running from x=10 to 10 points
                // short of the right edge. On an A4 page 842 points high it sits at y=782.
                cb.MoveTo(10, document.PageSize.Height - 60);
                cb.LineTo(document.PageSize.Width - 10, document.PageSize.Height - 60);
                cb.Stroke();
                // Only the exact value "A" prints ANALÍTICO. Anything else, including a lowercase
                // "a", prints SINTÉTICO, which matches how GeraRelatorioPdf chooses its layout.
                PdfPCell cellOpcao = new PdfPCell(new Paragraph("Opção: " + (this.dadosCabecalho.Opcao == "A" ? "ANALÍTICO" : "SINTÉTICO"), fonteDados))
                {
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 0
                };
                // Option row: 2 columns of text plus eight blank cells, which makes 10.
                cabecalhoTable.AddCell(cellOpcao);
                cabecalhoTable.AddCell(cellLinhaVazia);
                cabecalhoTable.AddCell(cellLinhaVazia);
                cabecalhoTable.AddCell(cellLinhaVazia);
                cabecalhoTable.AddCell(cellLinhaVazia);
                cabecalhoTable.AddCell(cellLinhaVazia);
                cabecalhoTable.AddCell(cellLinhaVazia);
                cabecalhoTable.AddCell(cellLinhaVazia);
                cabecalhoTable.AddCell(cellLinhaVazia);
                // Families row across all ten columns. No fixed height is set, so a long
                // description list can wrap inside the cell.
                PdfPCell cellFamilias = new PdfPCell(new Paragraph("Famílias: " + this.dadosCabecalho.Familias, fonteConcessionaria))
                {
                    Rowspan = 1,
                    Colspan = 10,
                    Border = 0
                };
                cabecalhoTable.AddCell(cellFamilias);
                PdfPCell cellItem = new PdfPCell(new Paragraph("Item", fonteConcessionaria))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 0,
                    FixedHeight = 15,
                    VerticalAlignment = PdfPCell.ALIGN_CENTER,
                };
                // First caption row: "Item" plus seven blank cells fills the eight columns.
                dadosCabecalhoTable.AddCell(cellItem);
                dadosCabecalhoTable.AddCell(cellLinhaVazia);
                dadosCabecalhoTable.AddCell(cellLinhaVazia);
                dadosCabecalhoTable.AddCell(cellLinhaVazia);
                dadosCabecalhoTable.AddCell(cellLinhaVazia);
                dadosCabecalhoTable.AddCell(cellLinhaVazia);
                dadosCabecalhoTable.AddCell(cellLinhaVazia);
                dadosCabecalhoTable.AddCell(cellLinhaVazia);
                // Analytic captions line up with the data rows as follows: Seq. above the blank
                // first cell, Qtde.Cod. above the right-aligned sequence number, then the code,
                // name and class triple, and a three-column observation. That gives 1+1+1+1+1+3 =
                // 8.
                if (this.dadosCabecalho.Opcao == "A")
                {
                    cellItem = new PdfPCell(new Paragraph("Seq.", fonteConcessionaria))
                    {
                        Rowspan = 1,
                        Colspan = 1,
                        Border = 0,
                        FixedHeight = 15,
                        VerticalAlignment = PdfPCell.ALIGN_CENTER,
                    };
                    PdfPCell cellQtde = new PdfPCell(new Paragraph("Qtde.Cod.", fonteConcessionaria))
                    {
                        Rowspan = 1,
                        Colspan = 1,
                        Border = 0,
                        FixedHeight = 15,
                        VerticalAlignment = PdfPCell.ALIGN_CENTER,
                        HorizontalAlignment = Element.ALIGN_RIGHT,
                    };
                    PdfPCell cellCodPeca = new PdfPCell(new Paragraph("Código Pc", fonteConcessionaria))
                    {
                        Rowspan = 1,
                        Colspan = 1,
                        Border = 0,
                        FixedHeight = 15,
                        VerticalAlignment = PdfPCell.ALIGN_CENTER,
                    };
                    PdfPCell cellPeca = new PdfPCell(new Paragraph("Nome Peça", fonteConcessionaria))
                    {
                        Rowspan = 1,
                        Colspan = 1,
                        Border = 0,
                        FixedHeight = 15,
                        VerticalAlignment = PdfPCell.ALIGN_CENTER,
                    };
                    PdfPCell cellClasse = new PdfPCell(new Paragraph("ICC/SCC", fonteConcessionaria))
                    {
                        Rowspan = 1,
                        Colspan = 1,
                        Border = 0,
                        FixedHeight = 15,
                        VerticalAlignment = PdfPCell.ALIGN_CENTER,
                    };
                    PdfPCell cellObs = new PdfPCell(new Paragraph("Observação", fonteConcessionaria))
                    {
                        Rowspan = 1,
                        Colspan = 3,
                        Border = 0,
                        FixedHeight = 15,
                        VerticalAlignment = PdfPCell.ALIGN_CENTER,
                    };
                    dadosCabecalhoTable.AddCell(cellItem);
                    dadosCabecalhoTable.AddCell(cellQtde);
                    dadosCabecalhoTable.AddCell(cellCodPeca);
                    dadosCabecalhoTable.AddCell(cellPeca);
                    dadosCabecalhoTable.AddCell(cellClasse);
                    dadosCabecalhoTable.AddCell(cellObs);
                }
                else
                {
                    // Synthetic captions: Seq. (1), analysed content (5) and the right-aligned
                    // service rate (2), which makes 8. These match the label, text and percentage
                    // cells of the synthetic data rows.
                    cellItem = new PdfPCell(new Paragraph("Seq.", fonteConcessionaria))
                    {
                        Rowspan = 1,
                        Colspan = 1,
                        Border = 0,
                        FixedHeight = 15,
                        VerticalAlignment = PdfPCell.ALIGN_CENTER,
                    };
                    PdfPCell cellConteudoAnalisado = new PdfPCell(new Paragraph("Conteúdo Analisado", fonteConcessionaria))
                    {
                        Rowspan = 1,
                        Colspan = 5,
                        Border = 0,
                        FixedHeight = 15,
                        VerticalAlignment = PdfPCell.ALIGN_CENTER,
                    };
                    PdfPCell cellTaxaAtendimento = new PdfPCell(new Paragraph("Taxa de Atendimento", fonteConcessionaria))
                    {
                        Rowspan = 1,
                        Colspan = 2,
                        Border = 0,
                        FixedHeight = 15,
                        VerticalAlignment = PdfPCell.ALIGN_CENTER,
                        HorizontalAlignment = Element.ALIGN_RIGHT,
                    };
                    dadosCabecalhoTable.AddCell(cellItem);
                    dadosCabecalhoTable.AddCell(cellConteudoAnalisado);
                    dadosCabecalhoTable.AddCell(cellTaxaAtendimento);
                }
                // Second rule, 120 points below the top edge. This equals the document's top
                // margin, so body content starts just below it.
                cb.MoveTo(10, document.PageSize.Height - 120);
                cb.LineTo(document.PageSize.Width - 10, document.PageSize.Height - 120);
                cb.Stroke();
                // Page number, taken from the writer while the page is being closed.
                string textoRodape = "Página " + writer.PageNumber.ToString();
                cb.BeginText();
                cb.SetFontAndSize(this.bf, 8);
                // The text starts 50 points left of the right page edge and 30 points above the
                // bottom, which is inside the 40-point bottom margin.
                cb.SetTextMatrix(document.PageSize.GetRight(50), document.PageSize.GetBottom(30));
                cb.ShowText(textoRodape);
                cb.EndText();
                // Width of the page-number text in points at size 8. The template is placed right
                // after the text; for example, text 30 points wide puts it at right(50)+30.
                float len = bf.GetWidthPoint(textoRodape, 8);
                cb.AddTemplate(footerTemplate, document.PageSize.GetRight(50) + len, document.PageSize.GetBottom(30));
                // Widens the header grid to the page width minus 20, which is 575 points on A4.
                // Written at x=10, the grid then ends 10 points from the right edge, the same span
                // as the rules.
                cabecalhoTable.TotalWidth = document.PageSize.Width - 20;
                cabecalhoTable.WidthPercentage = 100;
                // Writes all rows, from row 0 to the end (-1), with the top-left corner at x=10
                // and 10 points below the top edge. Writing at an absolute position needs a known
                // total width, which the locked width provides.
                cabecalhoTable.WriteSelectedRows(0, -1, 10, document.PageSize.Height - 10, writer.DirectContent);
                dadosCabecalhoTable.WidthPercentage = 100;
                // Caption grid written 87 points below the top, between the 60- and 120-point
                // rules, keeping its 565-point locked width.
                dadosCabecalhoTable.WriteSelectedRows(0, -1, 10, document.PageSize.Height - 87, writer.DirectContent);
            }
        }

        /// <summary>
        /// Values that the page-event handler prints in every page header. GeraRelatorioPdf fills
        /// them from the dealer data, DescFamilia and the screen option.
        /// </summary>
        public class DadosCabecalho
        {
            public string Concessionaria { get; set; }
            public string RazaoSocial { get; set; }
            public string Familias { get; set; }
            /// <summary>
            /// Report option. Only "A" selects the analytic captions; any other value gives the
            /// synthetic ones.
            /// </summary>
            public string Opcao { get; set; }
        }

        /// <summary>
        /// Light constructor for the parameter screen. It sets only company, dealer and the family
        /// flag, which is all that GetParametros, CarregaFamilias and CarregaListaFamilias read.
        /// Parametros stays null, so generating a report needs the other constructor.
        /// </summary>
        public ToyPoliticaEstocagemModulo(int empresa, int revenda, bool lexus = false)
        {
            this.Empresa = empresa;
            this.Revenda = revenda;
            this.Lexus = lexus;
        }

        /// <summary>
        /// Full constructor for report generation. It validates the parameters and gathers every
        /// problem into one exception, then derives the family, year and supplier state that the
        /// loaders rely on.
        /// </summary>
        public ToyPoliticaEstocagemModulo(ToyPolEstParTela parametros, bool lexus = false)
        {
            this.Empresa = parametros.empresa;
            this.Revenda = parametros.revenda;
            this.Parametros = parametros;
            this.Lexus = lexus;

            ToyDataSemanaModulo moduloDataSemana = new ToyDataSemanaModulo();
            // Period lookup for the company and dealer, called with 24 as its third argument. A
            // reported error is collected rather than thrown, so it reaches the user together with
            // the other validation messages.
            PeriodoSemanas periodoSemana = moduloDataSemana.RetornaPeriodoSemanas(Parametros.empresa, Parametros.revenda, 24);
            ToyArquivoTemplateModulo ModuloArquivoTemplate = new ToyArquivoTemplateModulo();
            // Collects every validation problem, so one exception reports all of them instead of
            // stopping at the first.
            List<string> msg = new List<string>();
            if (periodoSemana.temErro)
            {
                msg.Add(periodoSemana.msgErro);
            }
            // Stored before the remaining checks. If validation then throws, the instance is never
            // returned to the caller.
            this.PeriodoSemanas = periodoSemana;

            if (Parametros.empresa <= 0)
            {
                msg.Add("Empresa não informada.");
            }
            if (Parametros.revenda <= 0)
            {
                msg.Add("Revenda não informada.");
            }
            // Templates are checked only for Excel output. For "R" the option is not validated
            // here, and the PDF writer treats any value other than "A" as synthetic.
            if (Parametros.tipoRelatorio.ToUpper() == "E")
            {
                if (Parametros.opcao.ToUpper().Trim() == "A")
                {
                    // Confirms the analytic template exists before any data is loaded, so a
                    // missing template fails immediately instead of after all the loader queries
                    // have run.
                    if (!ModuloArquivoTemplate.VerificarArquivo(ToyTemplate.PolEstoqueAnalitico.ToString()))
                    {
                        msg.Add("Não foi encontrado o template " + ToyTemplate.PolEstoqueAnalitico + " (toy_arquivo_template).");
                    }
                }
                else if (Parametros.opcao.ToUpper().Trim() == "S")
                {
                    if (!ModuloArquivoTemplate.VerificarArquivo(ToyTemplate.PolEstoqueSintetico.ToString()))
                    {
                        msg.Add("Não foi encontrado o template " + ToyTemplate.PolEstoqueSintetico + " (toy_arquivo_template).");
                    }
                }
                else
                {
                    msg.Add("Opção informada '" + Parametros.opcao.ToUpper() + "' diferente das disponíveis: A -> Analítica  S -> Sintética.");
                }
            }
            else if (Parametros.tipoRelatorio.ToUpper() != "R")
            {
                msg.Add("Tipo de relatório informado '" + Parametros.tipoRelatorio.ToUpper() + "' diferente dos disponíveis: E -> Excel  R -> REL.");
            }
            // Throws an ArgumentException whose message is a JSON array of the collected texts.
            // For example, empresa 0 and revenda 0 give ["Empresa não informada.","Revenda não
            // informada."]. Nothing after this block runs in that case.
            if (msg.Count > 0)
            {
                throw new ArgumentException(JsonConvert.SerializeObject(msg, Formatting.None,
                      new JsonSerializerSettings
                      {
                          NullValueHandling = NullValueHandling.Ignore
                      }));
            }
            // A non-empty list is reduced to its numeric entries, and the descriptions are loaded
            // for those codes. For example, "12, x, 7" becomes "12, 7". If no entry is numeric,
            // Familias becomes "-1" and DescFamilia stays empty.
            if (Parametros.familias.Length > 0)
            {
                Familias = FamiliasNumericas(Parametros.familias);
                DescFamilia += CarregaFamiliasDescricao(Familias);
            }
            else
            {
                // Placeholder that keeps the revision query's IN list syntactically valid when no
                // families are requested.
                Familias = "-1";
                DescFamilia = "";
            }
            // Two-year build window ending at the requested year, used only by the revision kit
            // query.
            AnoIni = Parametros.ano - 1;
            AnoFim = Parametros.ano;

            ToyParametroModulo moduloPecaParametro = new ToyParametroModulo(Parametros.empresa, Parametros.revenda);
            // Factory supplier code, fetched once here and passed to every item classification
            // later on.
            FornecedorFabrica = moduloPecaParametro.RetornaFornecedorPecasFabrica();
        }

        /// <summary>
        /// Splits the text on commas, trims each piece and keeps only the pieces int.TryParse
        /// accepts, then rejoins them with ", ". For example, " 3 ,abc, 15" gives "3, 15", while
        /// "abc" or null gives "-1". The result is therefore always integers separated by commas,
        /// or "-1".
        /// </summary>
        private static string FamiliasNumericas(string familias)
        {
            string retorno = string.Join(", ", (familias ?? "").Split(',').Select(x => x.Trim()).Where(x => int.TryParse(x, out _)));
            return retorno.Length > 0 ? retorno : "-1";
        }

        /// <summary>
        /// Default screen values for a new request: the current year, the synthetic option, PDF
        /// output, group 6 not analysed, a revision limit of 80000, and the families that
        /// CarregaFamilias preselects. It reads only the fields the light constructor sets.
        /// </summary>
        public ToyPolEstParTela GetParametros()
        {
            ToyPolEstParTela retorno = new ToyPolEstParTela()
            {
                empresa = Empresa,
                revenda = Revenda,
                ano = DateTime.Now.Year,
                opcao = "S",
                revisao = 80000,
                familias = CarregaFamilias(),
                tipoRelatorio = "R",
                geraItemRelatorio6 = "N"
            };
            return retorno;
        }

        /// <summary>
        /// Returns the preselected family codes as "a, b, c", in the description order the query
        /// returns, or an empty string when no family qualifies. virgula starts empty and becomes
        /// ", " after the first code is appended, so no separator appears before the first code.
        /// </summary>
        public string CarregaFamilias()
        {
            Conexao conecta = Conexao.GetInstance();
            DataSet dadosFamilias = conecta.GetData($@"select FAMILIA, DES_FAMILIA from VEI_FAMILIA where EMPRESA = {Empresa} and MARCA = 'TOYO' {(Lexus ? " and DES_FAMILIA like '%LEXU%'" : "")} order by DES_FAMILIA");
            string virgula = "", retorno = "";
            foreach (DataRow vetor in dadosFamilias.Tables[0].Rows)
            {
                // With the flag set, the query has already filtered the descriptions, so every
                // returned row is kept.
                if (Lexus)
                {
                    retorno += virgula + vetor["FAMILIA"].ToString();
                    virgula = ", ";
                }
                else
                {
                    // Unanchored and case-insensitive, so a description that contains any of the
                    // alternatives anywhere in its text qualifies.
                    Match m = vetor["DES_FAMILIA"].ToString().Match(@"CORO|HILU|CBU|ETIO", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        retorno += virgula + vetor["FAMILIA"].ToString();
                        virgula = ", ";
                    }
                }
            }
            return retorno;
        }

        /// <summary>
        /// Maps family codes to their descriptions, joined in description order. The argument is
        /// filtered again through FamiliasNumericas, so non-numeric input becomes IN (-1). Codes
        /// that have no family row for the company contribute nothing.
        /// </summary>
        public string CarregaFamiliasDescricao(string familias)
        {
            Conexao conecta = Conexao.GetInstance();
            DataSet dadosFamilias = conecta.GetData($@"select DES_FAMILIA from VEI_FAMILIA where EMPRESA = {Empresa} and FAMILIA in ({FamiliasNumericas(familias)}) order by DES_FAMILIA");
            string virgula = "", retorno = "";
            foreach (DataRow vetor in dadosFamilias.Tables[0].Rows)
            {
                retorno += virgula + vetor["DES_FAMILIA"].ToString();
                virgula = ", ";
            }
            return retorno;
        }

        /// <summary>
        /// Lists every family of the company for the parameter screen. Each one is marked "Sim" or
        /// "Não" by the same rule CarregaFamilias uses, so the preselected entries match the
        /// default codes.
        /// </summary>
        public List<ToyPolEstParTelaFamilia> CarregaListaFamilias()
        {
            List<ToyPolEstParTelaFamilia> retorno = new List<ToyPolEstParTelaFamilia>();
            Conexao conecta = Conexao.GetInstance();
            DataSet dadosFamilias = conecta.GetData($@"select FAMILIA, DES_FAMILIA from VEI_FAMILIA where EMPRESA = {Empresa} and MARCA = 'TOYO' {(Lexus ? " and DES_FAMILIA like '%LEXU%'" : "")} order by DES_FAMILIA");
            foreach (DataRow vetor in dadosFamilias.Tables[0].Rows)
            {
                ToyPolEstParTelaFamilia familia = new ToyPolEstParTelaFamilia();
                // int.Parse throws if a FAMILIA value is not integer text.
                familia.familia = int.Parse(vetor["FAMILIA"].ToString());
                familia.descFamilia = vetor["DES_FAMILIA"].ToString();
                if (Lexus)
                {
                    familia.selecionada = "Sim";
                }
                else
                {
                    Match m = vetor["DES_FAMILIA"].ToString().Match(@"CORO|HILU|CBU|ETIO", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        familia.selecionada = "Sim";
                    }
                    else
                    {
                        familia.selecionada = "Não";
                    }
                }
                retorno.Add(familia);
            }
            return retorno;
        }

        /// <summary>
        /// Only an exact "E" selects Excel. Any other value, including a lowercase "e" that passed
        /// the upper-cased check in the constructor, produces the PDF.
        /// </summary>
        public byte[] GetRelatorio()
        {
            if (Parametros.tipoRelatorio == "E")
            {
                return GeraExcel();
            }
            return GeraRelatorioPdf();
        }

        /// <summary>
        /// Collects InformacaoPlanilha entries addressed by row and column, then passes them to the
        /// spreadsheet loader together with the template that matches the option. contaLinha always
        /// holds the next free row and only ever grows.
        /// </summary>
        private byte[] GeraExcel()
        {
            CarregaPlanilhaExcel planilha = new CarregaPlanilhaExcel();
            List<InformacaoPlanilha> linhaPlanilha = new List<InformacaoPlanilha>();
            ToyArquivoTemplateModulo ModuloArquivoTemplate = new ToyArquivoTemplateModulo();
            // All seven groups are loaded before anything is written, so every database query runs
            // even for groups that produce no rows.
            ToyPoliticaEstocagemItens itensRelatorio = CarregaDados();
            string nomeEmpresa = RetornaNomeEmpresa();
            // The name row is written only when the dealer has a non-empty razão social.
            if (nomeEmpresa.Length > 0)
            {
                linhaPlanilha.Add(new InformacaoPlanilha(1, 1, nomeEmpresa));
            }
            linhaPlanilha.Add(new InformacaoPlanilha(4, 1, "FAMILIAS: " + DescFamilia));
            // Data starts at row 6. Rows 1 and 4 hold the name and the families, and the remaining
            // top rows are left to the template.
            int contaLinha = 6;
            // descError holds a section title that is still waiting to be written. It is cleared
            // once written, so "ESTOQUE (INCORPORADO)" appears only once, above the first group
            // that produces output.
            string descError = "ESTOQUE (INCORPORADO)", itemError = "";
            if (Parametros.opcao == "A")
            {
                // Seven groups in a fixed order: incorporated, revision, campaign, small repairs,
                // manual SCC, new parts and discontinued. The counter selects both the list and
                // its label.
                for (int counter = 0; counter < 7; counter++)
                {
                    List<ToyPoliticaEstocagem> retLista = new List<ToyPoliticaEstocagem>();
                    if (counter == 0)
                    {
                        retLista = itensRelatorio.pecasGiro;
                        itemError = "1-INCORPORADO";
                    }
                    if (counter == 1)
                    {
                        retLista = itensRelatorio.revisao;
                        itemError = "2-REVISAO";
                    }
                    if (counter == 2)
                    {
                        retLista = itensRelatorio.pecasCampanha;
                        itemError = "3-CAMPANHA";
                    }
                    if (counter == 3)
                    {
                        retLista = itensRelatorio.pequenosReparos;
                        itemError = "4-PEQ. REP.";
                    }
                    if (counter == 4)
                    {
                        retLista = itensRelatorio.sccManual;
                        itemError = "5-SCC MANUAL";
                    }
                    if (counter == 5)
                    {
                        retLista = itensRelatorio.pecasNovas;
                        itemError = "6-PECAS NOVAS";
                    }
                    if (counter == 6)
                    {
                        retLista = itensRelatorio.descontinuados;
                        // The discontinued group is labelled "4-ICC J" and gets its own section
                        // after the six stock groups.
                        itemError = "4-ICC J";
                    }
                    // Groups 0 to 5 list only items whose saldo IsEqual(0), sorted by internal
                    // item code.
                    if (counter < 6)
                    {
                        retLista = retLista.Where(x => x.saldo.IsEqual(0)).Select(x => x).OrderBy(x => x.itemEstoque).ToList();
                        if (retLista.Count > 0)
                        {
                            // Writes the pending section title above the first non-empty group and
                            // clears it, so later groups skip this step.
                            if (descError.Length > 0)
                            {
                                linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 1, descError));
                                descError = "";
                                contaLinha++;
                            }
                        }
                        else
                        {
                            // When group 5 is empty and group 6 analysis is off, a "NAO ANALISADO"
                            // row is written with 6 in column 2. Any other empty group falls
                            // through to the item loop with an empty list and writes nothing.
                            if ((counter == 5) && (Parametros.geraItemRelatorio6.ToUpper() == "N"))
                            {
                                if (descError.Length > 0)
                                {
                                    linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 1, descError));
                                    descError = "";
                                    contaLinha++;
                                }
                                linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 1, itemError));
                                linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 2, 6, true));
                                linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 7, "NAO ANALISADO"));
                                contaLinha++;
                                // Skips the item loop, because the row for this group is already
                                // complete.
                                continue;
                            }
                        }
                    }
                    else
                    {
                        // The discontinued group keeps items with positive saldo classified as J0.
                        // Its title overwrites descError and is written right away; an empty list
                        // skips the whole section.
                        retLista = retLista.Where(x => x.saldo > 0 && x.classeSubClasse == "J0").Select(x => x).OrderBy(x => x.itemEstoque).ToList();
                        descError = "NAO ESTOQUE (DESCONTINUADO)";
                        if (retLista.Count <= 0)
                        {
                            continue;
                        }
                        else
                        {
                            linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 1, descError));
                            descError = "";
                            contaLinha++;
                        }
                    }
                    // Per-group sequence number, restarting at 1, written in column 3 of every
                    // item row.
                    int controller = 0;
                    foreach (ToyPoliticaEstocagem item in retLista)
                    {
                        controller++;
                        // The group label and the group number appear only on the group's first
                        // row. Later rows leave columns 1 and 2 empty.
                        if (controller == 1)
                        {
                            linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 1, itemError));
                            linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 2, item.itemRelatorio, true));
                        }
                        linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 3, controller, true));
                        linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 4, item.itemEstoquePub));
                        linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 5, item.descProdut));
                        // Class triple in the form
                        // classeSubClasse/classeEspecial/classeEspecialPrioritaria. Fields that
                        // the loaders filled with a blank show as a single space between the
                        // slashes.
                        linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 6, $"{item.classeSubClasse}/{item.classeEspecial}/{item.classeEspecialPrioritaria}"));
                        linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 7, ExcelStyle.Normal, item.obs));
                        contaLinha++;
                    }
                }
                // Fills the analytic template with the collected cells and returns the workbook
                // bytes.
                return planilha.GerarArquivo(ModuloArquivoTemplate.GetToyArquivoTemplate(ToyTemplate.PolEstoqueAnalitico.ToString()), linhaPlanilha);
            }
            else
            {
                // Synthetic layout. Each group writes a label row with its total and percentage,
                // then a row with the count that has available saldo, then a blank row.
                int quantPecasModelo = 0, quantPecasModeloSaldo = 0, itemNumero = 0;
                double porcentatge = 0;
                string detalhamentoRelatorio = "", detalhamento1 = "";
                for (int counter = 0; counter < 7; counter++)
                {
                    // Resets every per-group value at the start of each pass, so one group's
                    // numbers never carry into the next.
                    quantPecasModelo = 0;
                    quantPecasModeloSaldo = 0;
                    itemNumero = 0;
                    porcentatge = 0;
                    detalhamentoRelatorio = "";
                    detalhamento1 = "";
                    switch (counter)
                    {
                        case 0:
                            itemError = "1-INCORPORADO";
                            itemNumero = 1;
                            quantPecasModelo = itensRelatorio.pecasGiro.Count;
                            quantPecasModeloSaldo = itensRelatorio.pecasGiro.Count(x => x.saldo > 0);
                            detalhamentoRelatorio = "TOTAL CODIGOS INCORPORADOS = ";
                            detalhamento1 = "TOTAL DE CODIGOS INCORPORADOS COM SALDO DISPONIVEL = ";
                            break;
                        case 1:
                            itemError = "2-REVISAO";
                            itemNumero = 2;
                            quantPecasModelo = itensRelatorio.revisao.Count;
                            quantPecasModeloSaldo = itensRelatorio.revisao.Count(x => x.saldo > 0);
                            detalhamentoRelatorio = "TOTAL DE CODIGOS DE PRODUTOS DOS PACOTES DE REVISAO = ";
                            detalhamento1 = "TOTAL DE CODIGOS DE PRODUTOS DOS PACOTES DE REVISAO COM SALDO DISPONIVEL = ";
                            break;
                        case 2:
                            itemError = "3-CAMPANHA";
                            itemNumero = 3;
                            quantPecasModelo = itensRelatorio.pecasCampanha.Count;
                            quantPecasModeloSaldo = itensRelatorio.pecasCampanha.Count(x => x.saldo > 0);
                            detalhamentoRelatorio = "TOTAL DE CODIGOS DE PRODUTOS DOS PACOTES DE RECALL = ";
                            detalhamento1 = "TOTAL DE CODIGOS DE PRODUTOS DOS PACOTES DE RECALL COM SALDO DISPONIVEL = ";
                            break;
                        case 3:
                            itemError = "4-PEQ. REP.";
                            itemNumero = 4;
                            quantPecasModelo = itensRelatorio.pequenosReparos.Count;
                            quantPecasModeloSaldo = itensRelatorio.pequenosReparos.Count(x => x.saldo > 0);
                            detalhamentoRelatorio = "TOTAL DE CODIGOS DE PRODUTOS COM A SCC PR = ";
                            detalhamento1 = "TOTAL DE CODIGOS DE PRODUTOS COM A SCC PR COM SALDO DISPONIVEL = ";
                            break;
                        case 4:
                            itemError = "5-SCC MANUAL";
                            itemNumero = 5;
                            quantPecasModelo = itensRelatorio.sccManual.Count;
                            quantPecasModeloSaldo = itensRelatorio.sccManual.Count(x => x.saldo > 0);
                            detalhamentoRelatorio = "TOTAL DE CODIGOS DE PRODUTOS COM SCC MANUAL FORCANDO SUGESTAO = ";
                            detalhamento1 = "TOTAL DE CODIGOS DE PRODUTOS COM SCC MANUAL FORCANDO SUGESTAO COM SALDO DISPONIVEL = ";
                            break;
                        case 5:
                            itemError = "6-PECAS NOVAS";
                            itemNumero = 6;
                            quantPecasModelo = itensRelatorio.pecasNovas.Count;
                            quantPecasModeloSaldo = itensRelatorio.pecasNovas.Count(x => x.saldo > 0);
                            detalhamentoRelatorio = "TOTAL DE CODIGOS DE PRODUTOS DAS CLASSES N1, N2, N3 = ";
                            detalhamento1 = "TOTAL DE CODIGOS DE PRODUTOS DAS CLASSES N1, N2, N3 COM SALDO DISPONIVEL = ";
                            break;
                        case 6:
                            // Group 6 sets its own section title. The check below then writes it
                            // before the "4-ICC J" rows.
                            descError = "NAO ESTOQUE (DESCONTINUADO)";
                            itemError = "4-ICC J";
                            itemNumero = 4;
                            quantPecasModelo = itensRelatorio.descontinuados.Count;
                            // Counts only J0 items with positive saldo, while the total above
                            // counts the whole discontinued list, including the non-J0 items that
                            // the loader keeps.
                            quantPecasModeloSaldo = itensRelatorio.descontinuados.Count(x => x.saldo > 0 && x.classeSubClasse == "J0");
                            detalhamentoRelatorio = "TOTAL DE CODIGOS DE PRODUTOS COM SALDO DISPONIVEL = ";
                            detalhamento1 = "TOTAL DE CODIGOS DE PRODUTOS COM SALDO DISPONIVEL CLASSIFICADOS COMO J0 = ";
                            break;
                    }
                    // Writes a pending section title, which happens only before group 0 and before
                    // group 6.
                    if (descError.Length > 0)
                    {
                        linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 1, descError));
                        descError = "";
                        contaLinha++;
                    }
                    // When there are no campaign items, the chassis message replaces the counts,
                    // and contaLinha + 3 leaves two blank rows after the message row.
                    if ((itemNumero == 3) && (quantPecasModelo == 0))
                    {
                        linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 1, itemError));
                        linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 2, itemNumero, true));
                        linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 3, "NAO ENCONTROU NENHUM CHASSI CADASTRADO NA BASE DO DISTRIBUIDOR PARA PODER TRATAR O MODELO"));
                        contaLinha = contaLinha + 3;
                    }
                    else
                    {
                        // Group 6 with analysis off gets a "NAO ANALISADO" row instead of counts,
                        // with the same row spacing as the campaign message.
                        if ((itemNumero == 6) && (Parametros.geraItemRelatorio6.ToUpper() == "N"))
                        {
                            linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 1, itemError));
                            linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 2, itemNumero, true));
                            linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 3, "NAO ANALISADO"));
                            contaLinha = contaLinha + 3;
                        }
                        else
                        {
                            // The percentage is stored as a fraction. For example, 3 of 8 items
                            // with saldo gives Math.Round(37.5, 2) = 37.5, and dividing by 100
                            // gives 0.375. If either count is zero it stays 0.
                            if ((quantPecasModelo > 0) && (quantPecasModeloSaldo > 0))
                            {
                                porcentatge = Math.Round((quantPecasModeloSaldo * 100.00) / quantPecasModelo, 2);
                                porcentatge = porcentatge / 100;
                            }
                            linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 1, itemError));
                            linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 2, itemNumero, true));
                            linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 3, $"{detalhamentoRelatorio}{quantPecasModelo}"));
                            // Column 4 receives the fraction, so any percent display there depends
                            // on the template's cell format.
                            linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 4, porcentatge, true));
                            contaLinha++;
                            linhaPlanilha.Add(new InformacaoPlanilha(contaLinha, 3, $"{detalhamento1}{quantPecasModeloSaldo}"));
                            // Moves past the saldo row and one blank row, so every group takes
                            // three rows.
                            contaLinha = contaLinha + 2;
                        }
                    }
                }
                return planilha.GerarArquivo(ModuloArquivoTemplate.GetToyArquivoTemplate(ToyTemplate.PolEstoqueSintetico.ToString()), linhaPlanilha);
            }
        }

        /// <summary>
        /// Loads the seven groups in order. The discontinued list is loaded last because it
        /// receives the revision and campaign item codes (codes above 0), which it uses to exclude
        /// J0 items that already appear in those groups.
        /// </summary>
        private ToyPoliticaEstocagemItens CarregaDados()
        {
            var retorno = new ToyPoliticaEstocagemItens();
            retorno.pecasGiro = CarregaItemRelatorioPecasGiro();
            retorno.revisao = CarregaItemRelatorioRevisao();
            retorno.pecasCampanha = CarregaItemRelatorio3PecasCampanha();
            retorno.pequenosReparos = CarregaItemRelatorioPequenosReparos();
            retorno.sccManual = CarregaItemRelatorioSCCManual();
            retorno.pecasNovas = CarregaItemRelatorioPecasNovas();
            retorno.descontinuados = CarregaItemRelatorioDescontinuados(retorno.revisao.Where(x => x.itemEstoque > 0).Select(x => x.itemEstoque).ToList(), retorno.pecasCampanha.Where(x => x.itemEstoque > 0).Select(x => x.itemEstoque).ToList());
            return retorno;
        }

        /// <summary>
        /// Group 1: items whose demand over the period reaches the minimum frequency, excluding
        /// those whose classification has a special class matching the excluded codes.
        /// </summary>
        private List<ToyPoliticaEstocagem> CarregaItemRelatorioPecasGiro()
        {
            List<ToyPoliticaEstocagem> retorno = new List<ToyPoliticaEstocagem>();
            ToyDemandaSemanaModulo moduloDemanda = new ToyDemandaSemanaModulo(Parametros.empresa, Parametros.revenda);
            Conexao conexao = Conexao.GetInstance();
            // MAX over zero rows yields NULL, so coalesce returns -1 when the dealer has no
            // parameter row, and the check below turns that into an exception.
            int frequenciaMinima = int.Parse(conexao.GetData($@"select coalesce(MAX(FREQMIN_VENDA_PERDIDA_TOY),-1) as frequenciaMinima from PEC_PARAMETRO where EMPRESA = {Parametros.empresa} and REVENDA = {Parametros.revenda}").Tables[0].Rows[0][0].ToString());
            if (frequenciaMinima < 0)
            {
                throw new ArgumentException("Nao encontrou Frequencia Minima (PP.FREQMIN_VENDA_PERDIDA_TOY).");
            }

            // Sums weekly frequency and lost frequency for each item in the period. Available
            // quantity is the accounting quantity minus nine committed quantities; it is taken
            // with MAX because the join repeats the same dealer stock row for every week.
            string sqlScript = $@"select TDS.ITEM_ESTOQUE as itemEstoque,
                                   PIE.ITEM_ESTOQUE_PUB as itemEstoquePub,
                                   PIE.DES_ITEM_ESTOQUE as descProdut,
                                   sum(TDS.FREQUENCIA) as frequencia, 
                                   sum(TDS.FREQUENCIA_PERDIDA) as frequenciaPerdida,
                                   coalesce(max(TICE.CLASSE_ESPECIAL),' ') as classeEspecial,
                                   coalesce(max(TICE.CLASSE_ESP_PRIORITARIA), ' ') as classeEspecialPrioritaria,
                                   coalesce(max((PIR.QTD_CONTABIL -
                                                (PIR.QTD_NEGOCIACAO +
                                                 PIR.QTD_BOUTIQUE +
                                                 PIR.QTD_RES_OFICINA +
                                                 PIR.QTD_ALOCADA +
                                                 PIR.QTD_ORCADA +
                                                 PIR.QTD_LITIGIO +
                                                 PIR.QTD_TERCEIROS +
                                                 PIR.QTD_CONFERENCIA +
                                                 PIR.QTD_COMPROMETIDA))),0) as disponivel
                              from TOY_DEMANDA_SEMANA TDS
                              join PEC_ITEM_ESTOQUE PIE on (TDS.EMPRESA = PIE.EMPRESA and TDS.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                              join PEC_ITEM_REVENDA PIR on (TDS.EMPRESA = PIR.EMPRESA and TDS.REVENDA = PIR.REVENDA and TDS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                              left join TOY_ITEM_CLASSE_ESPECIAL TICE on (TDS.EMPRESA = TICE.EMPRESA and TDS.REVENDA = TICE.REVENDA and TDS.ITEM_ESTOQUE = TICE.ITEM_ESTOQUE)
                             where TDS.EMPRESA = {Parametros.empresa} 
                               and TDS.REVENDA = {Parametros.revenda}
                               and TDS.ANO_SEMANA BETWEEN {PeriodoSemanas.semanaIni} and {PeriodoSemanas.semanaFim}
                             group by TDS.ITEM_ESTOQUE, PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE
                             order by TDS.ITEM_ESTOQUE";
            foreach (ToyPolEstItemRelatorio1 item in conexao.ObterLista<ToyPolEstItemRelatorio1>(sqlScript))
            {
                // Example: a frequency of 3 plus a lost frequency of 2 makes 5, so the item is
                // kept whenever the minimum is 5 or less.
                if ((item.frequencia + item.frequenciaPerdida) >= frequenciaMinima)
                {
                    var classee = moduloDemanda.RetornaClassificacaoItem(item.itemEstoque, PeriodoSemanas, FornecedorFabrica, false);
                    // The exclusion tests the special class from the classification, while the
                    // stored classeEspecial comes from the query. The regex is unanchored, so a
                    // class that merely contains one of the codes is also excluded.
                    if (!classee.classeEspecial.Match(@"PC|PL|BL|N1|N2|N3", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
                    {
                        ToyPoliticaEstocagem objeto = new ToyPoliticaEstocagem()
                        {
                            itemRelatorio = 1,
                            itemEstoque = item.itemEstoque,
                            itemEstoquePub = item.itemEstoquePub,
                            descProdut = item.descProdut,
                            classeSubClasse = classee.classeSubClasse,
                            classeEspecial = item.classeEspecial,
                            classeEspecialPrioritaria = item.classeEspecialPrioritaria,
                            saldo = item.disponivel,
                            obs = ""
                        };
                        retorno.Add(objeto);
                    }
                }
            }
            return retorno;
        }

        /// <summary>
        /// Group 2: parts of active 'R' kits for vehicle models in the chosen families, built
        /// inside the year window, with a kilometragem up to the requested revision limit.
        /// </summary>
        private List<ToyPoliticaEstocagem> CarregaItemRelatorioRevisao()
        {
            List<ToyPoliticaEstocagem> retorno = new List<ToyPoliticaEstocagem>();
            ToyDemandaSemanaModulo moduloDemanda = new ToyDemandaSemanaModulo(Parametros.empresa, Parametros.revenda);
            // DISTINCT collapses a part that appears in several kits into one row. The EXISTS
            // applies the same family-description rule as CarregaFamilias, so families outside
            // that rule drop out even if the user listed them.
            string sqlScript = $@"select distinct PIE.ITEM_ESTOQUE as itemEstoque,
                                   PIE.ITEM_ESTOQUE_PUB as itemEstoquePub,
                                   PIE.DES_ITEM_ESTOQUE as descProdut
                              from PEC_PECAS_KIT PPK
                              join PEC_ITEM_ESTOQUE PIE on (PPK.EMPRESA = PIE.EMPRESA and PPK.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                              join PEC_KIT PK on (PPK.EMPRESA = PK.EMPRESA and PPK.KIT = PK.KIT)
                              join VEI_MODELO VM on (VM.EMPRESA = PK.EMPRESA and VM.MODELO = PK.MODELO_VEICULO)
                             where VM.FAMILIA in ({Familias.Trim()})
                               and PPK.EMPRESA = {Parametros.empresa}
                               and PK.TIPO_KIT_SELROZO = 'R' 
                               and PK.KIT_ATIVO = 'S'
                               and VM.BUILD_YEAR BETWEEN {AnoIni} and {AnoFim}
                               and PK.KILOMETRAGEM <= {Parametros.revisao}
                               and exists (select VF.FAMILIA 
                                             from VEI_FAMILIA VF 
                                            where VF.FAMILIA = VM.FAMILIA 
                                              and VF.EMPRESA = VM.EMPRESA
                                              {(Lexus ? "and VF.DES_FAMILIA like '%LEXU%'" : "and (VF.DES_FAMILIA like '%CORO%' or VF.DES_FAMILIA like '%HILU%' or VF.DES_FAMILIA like '%CBU%' or VF.DES_FAMILIA like '%ETIO%')")})";
            foreach (ToyPolEstItemRelatorio2 item in Conexao.GetInstance().ObterLista<ToyPolEstItemRelatorio2>(sqlScript))
            {
                // Classification supplies only classeSubClasse here. The special classes and the
                // saldo come from the stock lookup below.
                ItemClasseEstoqueIdealMediaMensal classee = moduloDemanda.RetornaClassificacaoItem(item.itemEstoque, PeriodoSemanas, FornecedorFabrica, false);
                ToyPoliticaEstocagem objeto = new ToyPoliticaEstocagem()
                {
                    itemRelatorio = 2,
                    itemEstoque = item.itemEstoque,
                    itemEstoquePub = item.itemEstoquePub,
                    descProdut = item.descProdut,
                    classeSubClasse = classee.classeSubClasse
                };
                // One extra query per item. When the dealer has no stock row, saldo becomes 0 and
                // the observation text is set, which places the item in the analytic zero-balance
                // list.
                ToyPolEstItemRelatorioEstoque estoque = CarregaDadosEstoque(item.itemEstoque);
                if (estoque != null)
                {
                    objeto.classeEspecial = estoque.classeEspecial;
                    objeto.classeEspecialPrioritaria = estoque.classeEspecialPrioritaria;
                    objeto.saldo = estoque.disponivel;
                    objeto.obs = "";
                }
                else
                {
                    objeto.classeEspecial = " ";
                    objeto.classeEspecialPrioritaria = " ";
                    objeto.saldo = 0;
                    objeto.obs = "SEM CADASTRO NO ESTOQUE";
                }
                retorno.Add(objeto);
            }
            return retorno;
        }

        /// <summary>
        /// Group 3: parts of active 'C' kits whose factory kit is referenced by at least one recall
        /// vehicle of the company.
        /// </summary>
        private List<ToyPoliticaEstocagem> CarregaItemRelatorio3PecasCampanha()
        {
            List<ToyPoliticaEstocagem> retorno = new List<ToyPoliticaEstocagem>();
            ToyDemandaSemanaModulo moduloDemanda = new ToyDemandaSemanaModulo(Parametros.empresa, Parametros.revenda);
            // No family or year filter applies here, so the campaign group is the same whichever
            // families are selected.
            string sqlScript = $@"select distinct PIE.ITEM_ESTOQUE as itemEstoque,
                                   PIE.ITEM_ESTOQUE_PUB as itemEstoquePub,
                                   PIE.DES_ITEM_ESTOQUE as descProdut
                              from PEC_PECAS_KIT PPK
                              join PEC_KIT PK on (PPK.EMPRESA = PK.EMPRESA and PPK.KIT = PK.KIT)
                              join PEC_ITEM_ESTOQUE PIE on (PPK.EMPRESA = PIE.EMPRESA and PPK.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                             where PK.TIPO_KIT_SELROZO = 'C' 
                               and PK.KIT_ATIVO = 'S'
                               and PPK.EMPRESA = {Parametros.empresa}
                               and exists (select ORV.CAMPANHA 
                                             from OFI_RECALL_VEICULO ORV 
                                            where ORV.EMPRESA = PK.EMPRESA 
                                              and ORV.KIT_FABRICA = PK.KIT_FABRICA)";
            // Each item gets a classification call and a stock lookup, so the number of queries
            // grows with the number of campaign parts.
            foreach (ToyPolEstItemRelatorio2 item in Conexao.GetInstance().ObterLista<ToyPolEstItemRelatorio2>(sqlScript))
            {
                ItemClasseEstoqueIdealMediaMensal classee = moduloDemanda.RetornaClassificacaoItem(item.itemEstoque, PeriodoSemanas, FornecedorFabrica, false);
                ToyPoliticaEstocagem objeto = new ToyPoliticaEstocagem()
                {
                    itemRelatorio = 3,
                    itemEstoque = item.itemEstoque,
                    itemEstoquePub = item.itemEstoquePub,
                    descProdut = item.descProdut,
                    classeSubClasse = classee.classeSubClasse
                };
                ToyPolEstItemRelatorioEstoque estoque = CarregaDadosEstoque(item.itemEstoque);
                if (estoque != null)
                {
                    objeto.classeEspecial = estoque.classeEspecial;
                    objeto.classeEspecialPrioritaria = estoque.classeEspecialPrioritaria;
                    objeto.saldo = estoque.disponivel;
                    objeto.obs = "";
                }
                else
                {
                    objeto.classeEspecial = " ";
                    objeto.classeEspecialPrioritaria = " ";
                    objeto.saldo = 0;
                    objeto.obs = "SEM CADASTRO NO ESTOQUE";
                }
                retorno.Add(objeto);
            }
            return retorno;
        }

        /// <summary>
        /// Group 4: special-class items where either class field equals 'FO'.
        /// </summary>
        private List<ToyPoliticaEstocagem> CarregaItemRelatorioPequenosReparos()
        {
            List<ToyPoliticaEstocagem> retorno = new List<ToyPoliticaEstocagem>();
            ToyDemandaSemanaModulo moduloDemanda = new ToyDemandaSemanaModulo(Parametros.empresa, Parametros.revenda);
            // The inner join to the dealer stock table drops items without a stock row. Every kept
            // row therefore has its own saldo, unlike the kit groups.
            string sqlScript = $@"select PIE.ITEM_ESTOQUE as itemEstoque,
                                   PIE.ITEM_ESTOQUE_PUB as itemEstoquePub,
                                   PIE.DES_ITEM_ESTOQUE as descProdut,
                                   coalesce(TICE.CLASSE_ESPECIAL, ' ') as classeEspecial,
                                   coalesce(TICE.CLASSE_ESP_PRIORITARIA, ' ') as classeEspecialPrioritaria,
                                   coalesce((PIR.QTD_CONTABIL -
                                                (PIR.QTD_NEGOCIACAO +
                                                 PIR.QTD_BOUTIQUE +
                                                 PIR.QTD_RES_OFICINA +
                                                 PIR.QTD_ALOCADA +
                                                 PIR.QTD_ORCADA +
                                                 PIR.QTD_LITIGIO +
                                                 PIR.QTD_TERCEIROS +
                                                 PIR.QTD_CONFERENCIA +
                                                 PIR.QTD_COMPROMETIDA)),0) as disponivel
                              from TOY_ITEM_CLASSE_ESPECIAL TICE
                              join PEC_ITEM_ESTOQUE PIE on (TICE.EMPRESA = PIE.EMPRESA and TICE.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                              join PEC_ITEM_REVENDA PIR on (TICE.EMPRESA = PIR.EMPRESA and TICE.REVENDA = PIR.REVENDA and TICE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                             where TICE.EMPRESA = {Parametros.empresa}
                               and TICE.REVENDA = {Parametros.revenda}
                               and (TICE.CLASSE_ESPECIAL = 'FO' or TICE.CLASSE_ESP_PRIORITARIA = 'FO')";
            foreach (ToyPolEstItemRelatorio4 item in Conexao.GetInstance().ObterLista<ToyPolEstItemRelatorio4>(sqlScript))
            {
                var classe = moduloDemanda.RetornaClassificacaoItem(item.itemEstoque, PeriodoSemanas, FornecedorFabrica, false);
                ToyPoliticaEstocagem objeto = new ToyPoliticaEstocagem()
                {
                    itemRelatorio = 4,
                    itemEstoque = item.itemEstoque,
                    itemEstoquePub = item.itemEstoquePub,
                    descProdut = item.descProdut,
                    classeSubClasse = classe.classeSubClasse,
                    classeEspecial = item.classeEspecial,
                    classeEspecialPrioritaria = item.classeEspecialPrioritaria,
                    saldo = item.disponivel,
                    obs = ""
                };
                retorno.Add(objeto);
            }
            return retorno;
        }

        /// <summary>
        /// Group 5: special-class items of the dealer whose governing class is set to make
        /// suggestions.
        /// </summary>
        private List<ToyPoliticaEstocagem> CarregaItemRelatorioSCCManual()
        {
            List<ToyPoliticaEstocagem> retorno = new List<ToyPoliticaEstocagem>();
            ToyDemandaSemanaModulo moduloDemanda = new ToyDemandaSemanaModulo(Parametros.empresa, Parametros.revenda);
            // Null classes become empty strings here, not the single space used by the other
            // loaders, because the Length check below depends on an empty value.
            string sqlScript = $@"select PIE.ITEM_ESTOQUE as itemEstoque,
                                   PIE.ITEM_ESTOQUE_PUB as itemEstoquePub,
                                   PIE.DES_ITEM_ESTOQUE as descProdut,
                                   coalesce(TICE.CLASSE_ESPECIAL, '') as classeEspecial,
                                   coalesce(TICE.CLASSE_ESP_PRIORITARIA, '') as classeEspecialPrioritaria,
                                   coalesce((PIR.QTD_CONTABIL -
                                                (PIR.QTD_NEGOCIACAO +
                                                 PIR.QTD_BOUTIQUE +
                                                 PIR.QTD_RES_OFICINA +
                                                 PIR.QTD_ALOCADA +
                                                 PIR.QTD_ORCADA +
                                                 PIR.QTD_LITIGIO +
                                                 PIR.QTD_TERCEIROS +
                                                 PIR.QTD_CONFERENCIA +
                                                 PIR.QTD_COMPROMETIDA)),0) as disponivel
                              from TOY_ITEM_CLASSE_ESPECIAL TICE
                              join PEC_ITEM_ESTOQUE PIE on (TICE.EMPRESA = PIE.EMPRESA and TICE.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                              join PEC_ITEM_REVENDA PIR on (TICE.EMPRESA = PIR.EMPRESA and TICE.REVENDA = PIR.REVENDA and TICE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                             where TICE.EMPRESA = {Parametros.empresa}
                               and TICE.REVENDA = {Parametros.revenda}";
            foreach (ToyPolEstItemRelatorio4 item in Conexao.GetInstance().ObterLista<ToyPolEstItemRelatorio4>(sqlScript))
            {
                // For classes N1, N2 or N3 the priority class decides: an empty one means skip,
                // and otherwise FazSugestao is called on it. Any other class is tested directly.
                // Example: class N2 with an empty priority class is skipped.
                if (item.classeEspecial.Match(@"N1|N2|N3", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
                {
                    if (item.classeEspecialPrioritaria.Length <= 0)
                    {
                        continue;
                    }
                    else
                    {
                        if (!FazSugestao(item.classeEspecialPrioritaria))
                        {
                            continue;
                        }
                    }
                }
                else
                {
                    if (!FazSugestao(item.classeEspecial))
                    {
                        continue;
                    }
                }
                // Classification runs only for the kept items, so skipped rows cost no extra
                // query.
                ItemClasseEstoqueIdealMediaMensal classee = moduloDemanda.RetornaClassificacaoItem(item.itemEstoque, PeriodoSemanas, FornecedorFabrica, false);
                ToyPoliticaEstocagem objeto = new ToyPoliticaEstocagem()
                {
                    itemRelatorio = 5,
                    itemEstoque = item.itemEstoque,
                    itemEstoquePub = item.itemEstoquePub,
                    descProdut = item.descProdut,
                    classeSubClasse = classee.classeSubClasse,
                    classeEspecial = item.classeEspecial,
                    classeEspecialPrioritaria = item.classeEspecialPrioritaria,
                    saldo = item.disponivel,
                    obs = ""
                };
                retorno.Add(objeto);
            }
            return retorno;
        }

        /// <summary>
        /// Group 6: special-class items in classes N1 to N3 whose priority class is not 'BL'.
        /// </summary>
        private List<ToyPoliticaEstocagem> CarregaItemRelatorioPecasNovas()
        {
            List<ToyPoliticaEstocagem> retorno = new List<ToyPoliticaEstocagem>();
            // Returns an empty list without querying when geraItemRelatorio6 is "N" in any case.
            // Both writers then print "NAO ANALISADO" for this group.
            if (Parametros.geraItemRelatorio6.ToUpper() != "N")
            {
                ToyDemandaSemanaModulo moduloDemanda = new ToyDemandaSemanaModulo(Parametros.empresa, Parametros.revenda);
                // Under SQL null rules, rows with a NULL priority class fail the != 'BL'
                // comparison, so only items with a non-null priority class other than 'BL' remain.
                string sqlScript = $@"select PIE.ITEM_ESTOQUE as itemEstoque,
                                   PIE.ITEM_ESTOQUE_PUB as itemEstoquePub,
                                   PIE.DES_ITEM_ESTOQUE as descProdut,
                                   coalesce(TICE.CLASSE_ESPECIAL, ' ') as classeEspecial,
                                   coalesce(TICE.CLASSE_ESP_PRIORITARIA, ' ') as classeEspecialPrioritaria,
                                   coalesce((PIR.QTD_CONTABIL -
                                                (PIR.QTD_NEGOCIACAO +
                                                 PIR.QTD_BOUTIQUE +
                                                 PIR.QTD_RES_OFICINA +
                                                 PIR.QTD_ALOCADA +
                                                 PIR.QTD_ORCADA +
                                                 PIR.QTD_LITIGIO +
                                                 PIR.QTD_TERCEIROS +
                                                 PIR.QTD_CONFERENCIA +
                                                 PIR.QTD_COMPROMETIDA)),0) as disponivel
                              from TOY_ITEM_CLASSE_ESPECIAL TICE
                              join PEC_ITEM_ESTOQUE PIE on (TICE.EMPRESA = PIE.EMPRESA and TICE.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                              join PEC_ITEM_REVENDA PIR on (TICE.EMPRESA = PIR.EMPRESA and TICE.REVENDA = PIR.REVENDA and TICE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                             where TICE.EMPRESA = {Parametros.empresa}
                               and TICE.REVENDA = {Parametros.revenda}
                               and TICE.CLASSE_ESPECIAL in ('N1', 'N2', 'N3')
                               and TICE.CLASSE_ESP_PRIORITARIA != 'BL'";
                foreach (ToyPolEstItemRelatorio4 item in Conexao.GetInstance().ObterLista<ToyPolEstItemRelatorio4>(sqlScript))
                {
                    var classee = moduloDemanda.RetornaClassificacaoItem(item.itemEstoque, PeriodoSemanas, FornecedorFabrica, false);
                    ToyPoliticaEstocagem objeto = new ToyPoliticaEstocagem()
                    {
                        itemRelatorio = 6,
                        itemEstoque = item.itemEstoque,
                        itemEstoquePub = item.itemEstoquePub,
                        descProdut = item.descProdut,
                        classeSubClasse = classee.classeSubClasse,
                        classeEspecial = item.classeEspecial,
                        classeEspecialPrioritaria = item.classeEspecialPrioritaria,
                        saldo = item.disponivel,
                        obs = ""
                    };
                    retorno.Add(objeto);
                }
            }
            return retorno;
        }

        /// <summary>
        /// Group of discontinued items. It starts from every dealer item with positive available
        /// quantity and filters only the J0 ones further.
        /// </summary>
        private List<ToyPoliticaEstocagem> CarregaItemRelatorioDescontinuados(List<int> revisao, List<int> campanha)
        {
            List<ToyPoliticaEstocagem> retorno = new List<ToyPoliticaEstocagem>();
            ToyDemandaSemanaModulo moduloDemanda = new ToyDemandaSemanaModulo(Parametros.empresa, Parametros.revenda);
            // The positive-quantity test repeats the availability expression in the WHERE clause,
            // because a select alias cannot be used there.
            string sqlScript = $@"select PIE.ITEM_ESTOQUE as itemEstoque,
                                   PIE.ITEM_ESTOQUE_PUB as itemEstoquePub,
                                   PIE.DES_ITEM_ESTOQUE as descProdut,
                                   coalesce(TICE.CLASSE_ESPECIAL, ' ') as classeEspecial,
                                   coalesce(TICE.CLASSE_ESP_PRIORITARIA, ' ') as classeEspecialPrioritaria,
                                   (PIR.QTD_CONTABIL -
                                   (PIR.QTD_NEGOCIACAO +
                                    PIR.QTD_BOUTIQUE +
                                    PIR.QTD_RES_OFICINA +
                                    PIR.QTD_ALOCADA +
                                    PIR.QTD_ORCADA +
                                    PIR.QTD_LITIGIO +
                                    PIR.QTD_TERCEIROS +
                                    PIR.QTD_CONFERENCIA +
                                    PIR.QTD_COMPROMETIDA)) as disponivel
                              from PEC_ITEM_REVENDA PIR
                              join PEC_ITEM_ESTOQUE PIE on (PIR.EMPRESA = PIE.EMPRESA and PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                              left join TOY_ITEM_CLASSE_ESPECIAL TICE  on (PIR.EMPRESA = TICE.EMPRESA and PIR.REVENDA = TICE.REVENDA and PIR.ITEM_ESTOQUE = TICE.ITEM_ESTOQUE)
                             where PIR.EMPRESA = {Parametros.empresa}
                               and PIR.REVENDA = {Parametros.revenda}
                               and (PIR.QTD_CONTABIL -
                                   (PIR.QTD_NEGOCIACAO +
                                    PIR.QTD_BOUTIQUE +
                                    PIR.QTD_RES_OFICINA +
                                    PIR.QTD_ALOCADA +
                                    PIR.QTD_ORCADA +
                                    PIR.QTD_LITIGIO +
                                    PIR.QTD_TERCEIROS +
                                    PIR.QTD_CONFERENCIA +
                                    PIR.QTD_COMPROMETIDA)) > 0";
            foreach (var item in Conexao.GetInstance().ObterLista<ToyPolEstItemRelatorio4>(sqlScript))
            {
                var classe = moduloDemanda.RetornaClassificacaoItem(item.itemEstoque, PeriodoSemanas, FornecedorFabrica, false);
                // Only J0 items go through the checks below. Non-J0 items are added unchanged, so
                // the list count includes them, while the writers list and count only the J0
                // entries.
                if (classe.classeSubClasse == "J0")
                {
                    if (classe.classeEspecial.Trim().Length > 0)
                    {
                        // A J0 item whose class is non-blank is dropped when that class is N1, N2
                        // or N3, or when the class is not set to suggest. A blank class passes
                        // this step. The class tested comes from the classification, not from the
                        // query.
                        if (classe.classeEspecial.Match(@"N1|N2|N3", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success || !FazSugestao(classe.classeEspecial))
                        {
                            continue;
                        }
                    }
                    // J0 items already present in the campaign or revision groups are dropped as
                    // well, so no part is reported both there and here.
                    if (campanha.Exists(x => x == item.itemEstoque) || revisao.Exists(x => x == item.itemEstoque))
                    {
                        continue;
                    }
                }
                ToyPoliticaEstocagem objeto = new ToyPoliticaEstocagem()
                {
                    itemRelatorio = 4,
                    itemEstoque = item.itemEstoque,
                    itemEstoquePub = item.itemEstoquePub,
                    descProdut = item.descProdut,
                    classeSubClasse = classe.classeSubClasse,
                    classeEspecial = item.classeEspecial,
                    classeEspecialPrioritaria = item.classeEspecialPrioritaria,
                    saldo = item.disponivel,
                    obs = ""
                };
                retorno.Add(objeto);
            }
            return retorno;
        }

        /// <summary>
        /// Returns true when the class table has a row for this company, dealer and class with
        /// FAZ_SUGESTAO = 'S'. In that case MAX(REVENDA) equals the dealer code, which the
        /// constructor requires to be positive; with no row, coalesce gives 0. Single quotes inside
        /// the class are doubled, and a null class becomes an empty literal.
        /// </summary>
        private bool FazSugestao(string classeEspecial)
        {
            Conexao conexao = Conexao.GetInstance();
            int classeEspecialSugestao = int.Parse(conexao.GetData($@"select coalesce(max(REVENDA),0) as REVENDA from TOY_CLASSE_ESPECIAL where EMPRESA = {Empresa} and REVENDA = {Revenda} and CLASSE_ESPECIAL = '{classeEspecial?.Replace("'", "''")}' and FAZ_SUGESTAO = 'S'").Tables[0].Rows[0][0].ToString());
            return classeEspecialSugestao > 0;
        }

        /// <summary>
        /// Returns the special classes and available quantity for one item of the dealer, and
        /// callers treat a null result as no stock row. The left join keeps the row when the item
        /// has no special class and fills the classes with spaces.
        /// </summary>
        private ToyPolEstItemRelatorioEstoque CarregaDadosEstoque(int itemEstoque)
        {
            string sqlScript = $@"select coalesce(TICE.CLASSE_ESPECIAL, ' ') as classeEspecial,
                                   coalesce(TICE.CLASSE_ESP_PRIORITARIA, ' ') as classeEspecialPrioritaria,
                                   (PIR.QTD_CONTABIL -
                                   (PIR.QTD_NEGOCIACAO +
                                    PIR.QTD_BOUTIQUE +
                                    PIR.QTD_RES_OFICINA +
                                    PIR.QTD_ALOCADA +
                                    PIR.QTD_ORCADA +
                                    PIR.QTD_LITIGIO +
                                    PIR.QTD_TERCEIROS +
                                    PIR.QTD_CONFERENCIA +
                                    PIR.QTD_COMPROMETIDA)) as disponivel
                               from PEC_ITEM_REVENDA PIR
                               left join TOY_ITEM_CLASSE_ESPECIAL TICE on (PIR.EMPRESA = TICE.EMPRESA and PIR.REVENDA = TICE.REVENDA and PIR.ITEM_ESTOQUE = TICE.ITEM_ESTOQUE)
                              where PIR.EMPRESA = {Parametros.empresa}
                                and PIR.REVENDA = {Parametros.revenda}
                                and PIR.ITEM_ESTOQUE = {itemEstoque}";
            return Conexao.GetInstance().Obter<ToyPolEstItemRelatorioEstoque>(sqlScript);
        }

        /// <summary>
        /// Needs a dealer row: indexing Rows[0] throws when none exists. A null razão social comes
        /// back as an empty string, and GeraExcel then skips the name row.
        /// </summary>
        private string RetornaNomeEmpresa()
        {
            Conexao conexao = Conexao.GetInstance();
            return conexao.GetData($@"select coalesce(RAZAO_SOCIAL, '') as RAZAO_SOCIAL from GER_REVENDA where EMPRESA = {Parametros.empresa} and REVENDA = {Parametros.revenda}").Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// Builds the PDF in memory. The page-event handler draws the header on each page, and a
        /// single eight-column table carries the body in either the analytic or the synthetic
        /// layout.
        /// </summary>
        private byte[] GeraRelatorioPdf()
        {
            DadosRevendaModulo moduloDadosRevenda = new DadosRevendaModulo();
            // Dealer names for the page header come from the dealer module and are looked up by
            // this instance's company and dealer.
            var dadosRevenda = moduloDadosRevenda.Get(this.Empresa, this.Revenda);
            DadosCabecalho dadosCabecalho = new DadosCabecalho()
            {
                Concessionaria = dadosRevenda.Concessionaria,
                RazaoSocial = dadosRevenda.RazaoSocial,
                Familias = DescFamilia,
                Opcao = Parametros.opcao
            };
            // All groups are loaded before the document is created, so a query failure happens
            // before any PDF output starts.
            ToyPoliticaEstocagemItens itensRelatorio = CarregaDados();
            string descError = "ESTOQUE (INCORPORADO)";
            using (var ms = new MemoryStream())
            {
                // A4 with margins of 10 left, 10 right, 120 top and 40 bottom. The top margin
                // matches the header's lower rule, so body rows start below it, and the bottom
                // margin leaves room for the page number drawn 30 points up.
                using (var document = new Document(PageSize.A4, 10, 10, 120, 40))
                {
                    try
                    {
                        // The handler is attached before document.Open, so its OnOpenDocument runs
                        // and creates the font and template that OnEndPage needs.
                        var pdfEvents = new ToyPoliticaEstocagemITextEvents(dadosCabecalho);
                        PdfWriter writer = PdfWriter.GetInstance(document, ms);
                        writer.PageEvent = pdfEvents;

                        document.Open();

                        // Uses the same relative widths and 565-point width as the caption grid,
                        // so the data columns line up under the captions on every page.
                        PdfPTable dadosTable = new PdfPTable(8)
                        {
                            HorizontalAlignment = Element.ALIGN_LEFT,
                            TotalWidth = 565,
                            LockedWidth = true
                        };
                        dadosTable.SetWidths(new float[] { 30f, 15f, 35f, 45f, 15f, 20f, 15f, 10f });
                        var fontLabel = new Font()
                        {
                            Size = 7
                        };
                        var fontTexto = new Font()
                        {
                            Size = 8
                        };
                        var fontTitulo = new Font()
                        {
                            Size = 10
                        };
                        PdfPCell cellLinhaVazia = new PdfPCell(new Paragraph())
                        {
                            Border = 0,
                            FixedHeight = 15
                        };
                        // Full-width separator that combines a top border with a line separator.
                        // It is placed before each group and once after the last group.
                        PdfPCell cellLinhaLine = new PdfPCell(new Paragraph(new Chunk(new iTextSharp.text.pdf.draw.LineSeparator(0.0F, 100.0F, BaseColor.BLACK, Element.ALIGN_CENTER, 6))))
                        {
                            Border = PdfPCell.TOP_BORDER,
                            Colspan = 8,
                            FixedHeight = 5
                        };
                        // Blank row spanning all eight columns, used to keep the spacing when a
                        // synthetic group prints only one line.
                        PdfPCell cellLinhaVaziaLongo = new PdfPCell(new Paragraph())
                        {
                            Border = 0,
                            Colspan = 8,
                            FixedHeight = 15
                        };
                        // Analytic layout. Only the exact "A" selects it, the same test the header
                        // uses for its captions.
                        if (Parametros.opcao == "A")
                        {
                            for (int counter = 0; counter < 7; counter++)
                            {
                                List<ToyPoliticaEstocagem> retLista = new List<ToyPoliticaEstocagem>();
                                if (counter == 0)
                                {
                                    retLista = itensRelatorio.pecasGiro;
                                }
                                if (counter == 1)
                                {
                                    retLista = itensRelatorio.revisao;
                                }
                                if (counter == 2)
                                {
                                    retLista = itensRelatorio.pecasCampanha;
                                }
                                if (counter == 3)
                                {
                                    retLista = itensRelatorio.pequenosReparos;
                                }
                                if (counter == 4)
                                {
                                    retLista = itensRelatorio.sccManual;
                                }
                                if (counter == 5)
                                {
                                    retLista = itensRelatorio.pecasNovas;
                                }
                                if (counter == 6)
                                {
                                    retLista = itensRelatorio.descontinuados;
                                }
                                if (counter < 6)
                                {
                                    // Same zero-saldo filter and item-code ordering as the Excel
                                    // analytic output, so both formats list the same items.
                                    retLista = retLista.Where(x => x.saldo.IsEqual(0)).Select(x => x).OrderBy(x => x.itemEstoque).ToList();
                                    if (retLista.Count > 0)
                                    {
                                        // Separator before each non-empty group. The section title
                                        // follows only once, for the first group with items.
                                        dadosTable.AddCell(cellLinhaLine);
                                        if (descError.Length > 0)
                                        {
                                            PdfPCell cellItem = new PdfPCell(new Paragraph(descError, fontLabel))
                                            {
                                                Rowspan = 1,
                                                Colspan = 2,
                                                Border = PdfPCell.BOTTOM_BORDER,
                                                FixedHeight = 15,
                                            };
                                            dadosTable.AddCell(cellItem);
                                            dadosTable.AddCell(cellLinhaVazia);
                                            dadosTable.AddCell(cellLinhaVazia);
                                            dadosTable.AddCell(cellLinhaVazia);
                                            dadosTable.AddCell(cellLinhaVazia);
                                            dadosTable.AddCell(cellLinhaVazia);
                                            dadosTable.AddCell(cellLinhaVazia);
                                            descError = "";
                                        }
                                    }
                                    else
                                    {
                                        // Empty group 5 with analysis off: a separator, the
                                        // pending section title if any, a full-width "6-PECAS
                                        // NOVAS" row, and a row made of five blank cells plus "NÃO
                                        // ANALISADO" spanning 3 columns.
                                        if ((counter == 5) && (Parametros.geraItemRelatorio6.ToUpper() == "N"))
                                        {
                                            dadosTable.AddCell(cellLinhaLine);
                                            if (descError.Length > 0)
                                            {
                                                PdfPCell cellItem = new PdfPCell(new Paragraph(descError, fontLabel))
                                                {
                                                    Rowspan = 1,
                                                    Colspan = 2,
                                                    Border = PdfPCell.BOTTOM_BORDER,
                                                    FixedHeight = 15,
                                                };
                                                dadosTable.AddCell(cellItem);
                                                dadosTable.AddCell(cellLinhaVazia);
                                                dadosTable.AddCell(cellLinhaVazia);
                                                dadosTable.AddCell(cellLinhaVazia);
                                                dadosTable.AddCell(cellLinhaVazia);
                                                dadosTable.AddCell(cellLinhaVazia);
                                                dadosTable.AddCell(cellLinhaVazia);
                                                descError = "";
                                            }
                                            PdfPCell cellItemPreco = new PdfPCell(new Paragraph("6-PECAS NOVAS", fontLabel))
                                            {
                                                Rowspan = 1,
                                                Colspan = 8,
                                                Border = 0,
                                                FixedHeight = 15,
                                            };
                                            dadosTable.AddCell(cellItemPreco);
                                            PdfPCell cellNaoAnalisado = new PdfPCell(new Paragraph("NÃO ANALISADO", fontLabel))
                                            {
                                                Rowspan = 1,
                                                Colspan = 3,
                                                Border = 0,
                                                FixedHeight = 15,
                                            };
                                            dadosTable.AddCell(cellLinhaVazia);
                                            dadosTable.AddCell(cellLinhaVazia);
                                            dadosTable.AddCell(cellLinhaVazia);
                                            dadosTable.AddCell(cellLinhaVazia);
                                            dadosTable.AddCell(cellLinhaVazia);
                                            dadosTable.AddCell(cellNaoAnalisado);
                                        }
                                        // Every empty stock group ends here, so the label and item
                                        // rows below are never written for it.
                                        continue;
                                    }
                                }
                                else
                                {
                                    // The discontinued group keeps J0 items with positive saldo
                                    // and writes its own title directly, regardless of descError.
                                    retLista = retLista.Where(x => x.saldo > 0 && x.classeSubClasse == "J0").Select(x => x).OrderBy(x => x.itemEstoque).ToList();
                                    if (retLista.Count <= 0)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        dadosTable.AddCell(cellLinhaLine);
                                        PdfPCell cellItemPreco = new PdfPCell(new Paragraph("NÃO ESTOQUE (DESCONTINUADO)", fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 2,
                                            Border = PdfPCell.BOTTOM_BORDER,
                                            FixedHeight = 15,
                                        };
                                        dadosTable.AddCell(cellItemPreco);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellLinhaVazia);
                                    }
                                }
                                // Group label row: the label in one cell plus seven blank cells.
                                string itemError = "";
                                if (counter == 0)
                                {
                                    itemError = "1-INCORPORADO";
                                }
                                if (counter == 1)
                                {
                                    itemError = "2-REVISAO";
                                }
                                if (counter == 2)
                                {
                                    itemError = "3-CAMPANHA";
                                }
                                if (counter == 3)
                                {
                                    itemError = "4-PEQ. REP.";
                                }
                                if (counter == 4)
                                {
                                    itemError = "5-SCC MANUAL";
                                }
                                if (counter == 5)
                                {
                                    itemError = "6-PECAS NOVAS";
                                }
                                if (counter == 6)
                                {
                                    itemError = "4-ICC J";
                                }
                                PdfPCell cellItemPreco1 = new PdfPCell(new Paragraph(itemError, fontLabel))
                                {
                                    Rowspan = 1,
                                    Colspan = 1,
                                    Border = PdfPCell.NO_BORDER,
                                    FixedHeight = 15,
                                };
                                dadosTable.AddCell(cellItemPreco1);
                                dadosTable.AddCell(cellLinhaVazia);
                                dadosTable.AddCell(cellLinhaVazia);
                                dadosTable.AddCell(cellLinhaVazia);
                                dadosTable.AddCell(cellLinhaVazia);
                                dadosTable.AddCell(cellLinhaVazia);
                                dadosTable.AddCell(cellLinhaVazia);
                                dadosTable.AddCell(cellLinhaVazia);
                                int controller = 0;
                                // One row per item: blank, sequence, code, description, class
                                // triple and a three-column observation, which makes 1+1+1+1+1+3 =
                                // 8.
                                foreach (ToyPoliticaEstocagem item in retLista)
                                {
                                    controller++;
                                    string itemClasse = $"{item.classeSubClasse}/{item.classeEspecial}/{item.classeEspecialPrioritaria}";
                                    PdfPCell cellItem = new PdfPCell(new Paragraph("", fontLabel))
                                    {
                                        Rowspan = 1,
                                        Colspan = 1,
                                        Border = PdfPCell.NO_BORDER,
                                        FixedHeight = 15,
                                    };
                                    PdfPCell cellControl = new PdfPCell(new Paragraph(controller.ToString(), fontLabel))
                                    {
                                        Rowspan = 1,
                                        Colspan = 1,
                                        Border = PdfPCell.NO_BORDER,
                                        FixedHeight = 15,
                                        HorizontalAlignment = Element.ALIGN_RIGHT,
                                    };
                                    PdfPCell cellItemPreco = new PdfPCell(new Paragraph(item.itemEstoquePub, fontLabel))
                                    {
                                        Rowspan = 1,
                                        Colspan = 1,
                                        Border = PdfPCell.NO_BORDER,
                                        FixedHeight = 15,
                                    };
                                    // Descriptions longer than 40 characters are cut to their
                                    // first 40, so they fit the fixed 15-point row height.
                                    PdfPCell cellItemDesProd = new PdfPCell(new Paragraph((item.descProdut.Length > 40) ? item.descProdut.Substring(0, 40) : item.descProdut, fontLabel))
                                    {
                                        Rowspan = 1,
                                        Colspan = 1,
                                        Border = PdfPCell.NO_BORDER,
                                        FixedHeight = 15,
                                    };
                                    PdfPCell cellItemClasse = new PdfPCell(new Paragraph(itemClasse, fontLabel))
                                    {
                                        Rowspan = 1,
                                        Colspan = 1,
                                        Border = PdfPCell.NO_BORDER,
                                        FixedHeight = 15,
                                    };
                                    PdfPCell cellItemObs = new PdfPCell(new Paragraph(item.obs, fontLabel))
                                    {
                                        Rowspan = 1,
                                        Colspan = 3,
                                        Border = PdfPCell.NO_BORDER,
                                        FixedHeight = 15,
                                    };
                                    dadosTable.AddCell(cellItem);
                                    dadosTable.AddCell(cellControl);
                                    dadosTable.AddCell(cellItemPreco);
                                    dadosTable.AddCell(cellItemDesProd);
                                    dadosTable.AddCell(cellItemClasse);
                                    dadosTable.AddCell(cellItemObs);
                                }
                            }
                            // Closing separator after the last group.
                            dadosTable.AddCell(cellLinhaLine);
                        }
                        else
                        {
                            // Section title row for the synthetic layout: the title across 2
                            // columns plus six blank cells.
                            PdfPCell cellItemPreco1 = new PdfPCell(new Paragraph("ESTOQUE (INCORPORADO)", fontLabel))
                            {
                                Rowspan = 1,
                                Colspan = 2,
                                Border = PdfPCell.BOTTOM_BORDER,
                                FixedHeight = 15,
                            };
                            dadosTable.AddCell(cellItemPreco1);
                            dadosTable.AddCell(cellLinhaVazia);
                            dadosTable.AddCell(cellLinhaVazia);
                            dadosTable.AddCell(cellLinhaVazia);
                            dadosTable.AddCell(cellLinhaVazia);
                            dadosTable.AddCell(cellLinhaVazia);
                            dadosTable.AddCell(cellLinhaVazia);
                            for (int counter = 0; counter < 7; counter++)
                            {
                                // Counts and percentage are declared inside the loop, so each
                                // group starts from zero.
                                int quantPecasModelo = 0, quantPecasModeloSaldo = 0;
                                double porcentatge = 0;
                                switch (counter)
                                {
                                    case 0:
                                        quantPecasModelo = itensRelatorio.pecasGiro.Count;
                                        quantPecasModeloSaldo = itensRelatorio.pecasGiro.Count(x => x.saldo > 0);
                                        if ((quantPecasModelo > 0) && (quantPecasModeloSaldo > 0))
                                        {
                                            // Unlike the Excel output, the value stays on the 0 to
                                            // 100 scale and is printed with "%". For example, 3 of
                                            // 8 gives 37.5, printed as "37.5%" or "37,5%"
                                            // depending on the current culture.
                                            porcentatge = Math.Round((quantPecasModeloSaldo * 100.00) / quantPecasModelo, 2);
                                        }
                                        PdfPCell cellItem = new PdfPCell(new Paragraph("1-INCORPORADO", fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 1,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                        };
                                        PdfPCell cellItemDesProd = new PdfPCell(new Paragraph("TOTAL CODIGOS INCORPORADOS = " + quantPecasModelo.ToString(), fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 5,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                        };
                                        PdfPCell cellItemClasse = new PdfPCell(new Paragraph(porcentatge.ToString() + "%", fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 2,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                            HorizontalAlignment = Element.ALIGN_RIGHT,
                                        };
                                        dadosTable.AddCell(cellItem);
                                        dadosTable.AddCell(cellItemDesProd);
                                        dadosTable.AddCell(cellItemClasse);
                                        // Second line of the group: one blank cell, the saldo
                                        // count across 5 columns, and two blank cells, which makes
                                        // 8.
                                        cellItemDesProd = new PdfPCell(new Paragraph($"TOTAL DE CODIGOS INCORPORADOS COM SALDO DISPONIVEL = {quantPecasModeloSaldo}", fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 5,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                        };
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellItemDesProd);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        break;
                                    case 1:
                                        quantPecasModelo = itensRelatorio.revisao.Count;
                                        quantPecasModeloSaldo = itensRelatorio.revisao.Count(x => x.saldo > 0);
                                        if ((quantPecasModelo > 0) && (quantPecasModeloSaldo > 0))
                                        {
                                            porcentatge = Math.Round((quantPecasModeloSaldo * 100.00) / quantPecasModelo, 2);
                                        }
                                        PdfPCell cellItem1 = new PdfPCell(new Paragraph("2-REVISAO", fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 1,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                        };
                                        PdfPCell cellItemDesProd1 = new PdfPCell(new Paragraph("TOTAL DE CODIGOS DE PRODUTOS DOS PACOTES DE REVISAO = " + quantPecasModelo.ToString(), fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 5,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                        };
                                        PdfPCell cellItemClasse1 = new PdfPCell(new Paragraph(porcentatge.ToString() + "%", fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 2,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                            HorizontalAlignment = Element.ALIGN_RIGHT,
                                        };
                                        dadosTable.AddCell(cellItem1);
                                        dadosTable.AddCell(cellItemDesProd1);
                                        dadosTable.AddCell(cellItemClasse1);
                                        cellItemDesProd1 = new PdfPCell(new Paragraph($"TOTAL DE CODIGOS DE PRODUTOS DOS PACOTES DE REVISAO COM SALDO DISPONIVEL = {quantPecasModeloSaldo}", fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 5,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                        };
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellItemDesProd1);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        break;
                                    case 2:
                                        quantPecasModelo = itensRelatorio.pecasCampanha.Count;
                                        quantPecasModeloSaldo = itensRelatorio.pecasCampanha.Count(x => x.saldo > 0);
                                        // When there are no campaign items, the chassis message is
                                        // printed instead of counts, followed by a full-width
                                        // blank row so the group keeps two lines.
                                        if (quantPecasModelo == 0)
                                        {
                                            PdfPCell cellItemZero = new PdfPCell(new Paragraph("3-CAMPANHA", fontLabel))
                                            {
                                                Rowspan = 1,
                                                Colspan = 1,
                                                Border = PdfPCell.NO_BORDER,
                                                FixedHeight = 15,
                                            };
                                            PdfPCell cellItemDesProdZero = new PdfPCell(new Paragraph("NAO ENCONTROU NENHUM CHASSI CADASTRADO NA BASE DO DISTRIBUIDOR PARA PODER TRATAR O MODELO", fontLabel))
                                            {
                                                Rowspan = 1,
                                                Colspan = 5,
                                                Border = PdfPCell.NO_BORDER,
                                                FixedHeight = 15,
                                            };
                                            dadosTable.AddCell(cellItemZero);
                                            dadosTable.AddCell(cellItemDesProdZero);
                                            dadosTable.AddCell(cellLinhaVazia);
                                            dadosTable.AddCell(cellLinhaVazia);
                                            // Extra full-width blank row that stands in for the
                                            // missing saldo line.
                                            dadosTable.AddCell(cellLinhaVaziaLongo);
                                        }
                                        else
                                        {
                                            if ((quantPecasModelo > 0) && (quantPecasModeloSaldo > 0))
                                            {
                                                porcentatge = Math.Round((quantPecasModeloSaldo * 100.00) / quantPecasModelo, 2);
                                            }
                                            PdfPCell cellItem2 = new PdfPCell(new Paragraph("3-CAMPANHA", fontLabel))
                                            {
                                                Rowspan = 1,
                                                Colspan = 1,
                                                Border = PdfPCell.NO_BORDER,
                                                FixedHeight = 15,
                                            };
                                            PdfPCell cellItemDesProd2 = new PdfPCell(new Paragraph("TOTAL DE CODIGOS DE PRODUTOS DOS PACOTES DE RECALL = " + quantPecasModelo.ToString(), fontLabel))
                                            {
                                                Rowspan = 1,
                                                Colspan = 5,
                                                Border = PdfPCell.NO_BORDER,
                                                FixedHeight = 15,
                                            };
                                            PdfPCell cellItemClasse2 = new PdfPCell(new Paragraph(porcentatge.ToString() + "%", fontLabel))
                                            {
                                                Rowspan = 1,
                                                Colspan = 2,
                                                Border = PdfPCell.NO_BORDER,
                                                FixedHeight = 15,
                                                HorizontalAlignment = Element.ALIGN_RIGHT,
                                            };
                                            dadosTable.AddCell(cellItem2);
                                            dadosTable.AddCell(cellItemDesProd2);
                                            dadosTable.AddCell(cellItemClasse2);
                                            cellItemDesProd2 = new PdfPCell(new Paragraph($"TOTAL DE CODIGOS DE PRODUTOS DOS PACOTES DE RECALL COM SALDO DISPONIVEL = {quantPecasModeloSaldo}", fontLabel))
                                            {
                                                Rowspan = 1,
                                                Colspan = 5,
                                                Border = PdfPCell.NO_BORDER,
                                                FixedHeight = 15,
                                            };
                                            dadosTable.AddCell(cellLinhaVazia);
                                            dadosTable.AddCell(cellItemDesProd2);
                                            dadosTable.AddCell(cellLinhaVazia);
                                            dadosTable.AddCell(cellLinhaVazia);
                                        }
                                        break;
                                    case 3:
                                        quantPecasModelo = itensRelatorio.pequenosReparos.Count;
                                        quantPecasModeloSaldo = itensRelatorio.pequenosReparos.Count(x => x.saldo > 0);
                                        if ((quantPecasModelo > 0) && (quantPecasModeloSaldo > 0))
                                        {
                                            porcentatge = Math.Round((quantPecasModeloSaldo * 100.00) / quantPecasModelo, 2);
                                        }
                                        PdfPCell cellItem3 = new PdfPCell(new Paragraph("4-PEQ. REP.", fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 1,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                        };
                                        PdfPCell cellItemDesProd3 = new PdfPCell(new Paragraph("TOTAL DE CODIGOS DE PRODUTOS COM A SCC PR = " + quantPecasModelo.ToString(), fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 5,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                        };
                                        PdfPCell cellItemClasse3 = new PdfPCell(new Paragraph(porcentatge.ToString() + "%", fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 2,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                            HorizontalAlignment = Element.ALIGN_RIGHT,
                                        };
                                        dadosTable.AddCell(cellItem3);
                                        dadosTable.AddCell(cellItemDesProd3);
                                        dadosTable.AddCell(cellItemClasse3);
                                        cellItemDesProd3 = new PdfPCell(new Paragraph($"TOTAL DE CODIGOS DE PRODUTOS COM A SCC PR COM SALDO DISPONIVEL = {quantPecasModeloSaldo}", fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 5,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                        };
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellItemDesProd3);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        break;
                                    case 4:
                                        quantPecasModelo = itensRelatorio.sccManual.Count;
                                        quantPecasModeloSaldo = itensRelatorio.sccManual.Count(x => x.saldo > 0);
                                        if ((quantPecasModelo > 0) && (quantPecasModeloSaldo > 0))
                                        {
                                            porcentatge = Math.Round((quantPecasModeloSaldo * 100.00) / quantPecasModelo, 2);
                                        }
                                        PdfPCell cellItem4 = new PdfPCell(new Paragraph("5-SCC MANUAL", fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 1,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                        };
                                        PdfPCell cellItemDesProd4 = new PdfPCell(new Paragraph("TOTAL DE CODIGOS DE PRODUTOS COM SCC MANUAL FORCANDO SUGESTAO = " + quantPecasModelo.ToString(), fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 5,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                        };
                                        PdfPCell cellItemClasse4 = new PdfPCell(new Paragraph(porcentatge.ToString() + "%", fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 2,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                            HorizontalAlignment = Element.ALIGN_RIGHT,
                                        };
                                        dadosTable.AddCell(cellItem4);
                                        dadosTable.AddCell(cellItemDesProd4);
                                        dadosTable.AddCell(cellItemClasse4);
                                        cellItemDesProd4 = new PdfPCell(new Paragraph($"TOTAL DE CODIGOS DE PRODUTOS COM SCC MANUAL FORCANDO SUGESTAO COM SALDO DISPONIVEL = {quantPecasModeloSaldo}", fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 5,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                        };
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellItemDesProd4);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        break;
                                    case 5:
                                        quantPecasModelo = itensRelatorio.pecasNovas.Count;
                                        quantPecasModeloSaldo = itensRelatorio.pecasNovas.Count(x => x.saldo > 0);
                                        // Group 6 with analysis off gets "NAO ANALISADO" and no
                                        // counts, with the same two-line spacing as the campaign
                                        // message.
                                        if (Parametros.geraItemRelatorio6.ToUpper() == "N")
                                        {
                                            PdfPCell cellItemZero = new PdfPCell(new Paragraph("6-PECAS NOVAS", fontLabel))
                                            {
                                                Rowspan = 1,
                                                Colspan = 1,
                                                Border = PdfPCell.NO_BORDER,
                                                FixedHeight = 15,
                                            };
                                            PdfPCell cellItemDesProdZero = new PdfPCell(new Paragraph("NAO ANALISADO", fontLabel))
                                            {
                                                Rowspan = 1,
                                                Colspan = 5,
                                                Border = PdfPCell.NO_BORDER,
                                                FixedHeight = 15,
                                            };
                                            dadosTable.AddCell(cellItemZero);
                                            dadosTable.AddCell(cellItemDesProdZero);
                                            dadosTable.AddCell(cellLinhaVazia);
                                            dadosTable.AddCell(cellLinhaVazia);
                                            dadosTable.AddCell(cellLinhaVaziaLongo);
                                        }
                                        else
                                        {
                                            if ((quantPecasModelo > 0) && (quantPecasModeloSaldo > 0))
                                            {
                                                porcentatge = Math.Round((quantPecasModeloSaldo * 100.00) / quantPecasModelo, 2);
                                            }
                                            PdfPCell cellItem5 = new PdfPCell(new Paragraph("6-PECAS NOVAS", fontLabel))
                                            {
                                                Rowspan = 1,
                                                Colspan = 1,
                                                Border = PdfPCell.NO_BORDER,
                                                FixedHeight = 15,
                                            };
                                            PdfPCell cellItemDesProd5 = new PdfPCell(new Paragraph("TOTAL DE CODIGOS DE PRODUTOS DAS CLASSES N1, N2, N3 = " + quantPecasModelo.ToString(), fontLabel))
                                            {
                                                Rowspan = 1,
                                                Colspan = 5,
                                                Border = PdfPCell.NO_BORDER,
                                                FixedHeight = 15,
                                            };
                                            PdfPCell cellItemClasse5 = new PdfPCell(new Paragraph(porcentatge.ToString() + "%", fontLabel))
                                            {
                                                Rowspan = 1,
                                                Colspan = 2,
                                                Border = PdfPCell.NO_BORDER,
                                                FixedHeight = 15,
                                                HorizontalAlignment = Element.ALIGN_RIGHT,
                                            };
                                            dadosTable.AddCell(cellItem5);
                                            dadosTable.AddCell(cellItemDesProd5);
                                            dadosTable.AddCell(cellItemClasse5);
                                            cellItemDesProd5 = new PdfPCell(new Paragraph($"TOTAL DE CODIGOS DE PRODUTOS DAS CLASSES N1, N2, N3 COM SALDO DISPONIVEL = {quantPecasModeloSaldo}", fontLabel))
                                            {
                                                Rowspan = 1,
                                                Colspan = 5,
                                                Border = PdfPCell.NO_BORDER,
                                                FixedHeight = 15,
                                            };
                                            dadosTable.AddCell(cellLinhaVazia);
                                            dadosTable.AddCell(cellItemDesProd5);
                                            dadosTable.AddCell(cellLinhaVazia);
                                            dadosTable.AddCell(cellLinhaVazia);
                                        }
                                        break;
                                    case 6:
                                        quantPecasModelo = itensRelatorio.descontinuados.Count;
                                        // The total covers the whole discontinued list, while the
                                        // saldo count keeps only J0 items with positive saldo, so
                                        // the percentage is J0 items as a share of all listed
                                        // items.
                                        quantPecasModeloSaldo = itensRelatorio.descontinuados.Count(x => x.saldo > 0 && x.classeSubClasse == "J0");
                                        if ((quantPecasModelo > 0) && (quantPecasModeloSaldo > 0))
                                        {
                                            porcentatge = Math.Round((quantPecasModeloSaldo * 100.00) / quantPecasModelo, 2);
                                        }
                                        // Section title for the discontinued group, written here
                                        // directly because this layout has no pending-title
                                        // variable.
                                        PdfPCell cellItemP = new PdfPCell(new Paragraph("NAO ESTOQUE (DESCONTINUADO)", fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 2,
                                            Border = PdfPCell.BOTTOM_BORDER,
                                            FixedHeight = 15,
                                        };
                                        dadosTable.AddCell(cellItemP);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        PdfPCell cellItem6 = new PdfPCell(new Paragraph("4-ICC J", fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 1,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                        };
                                        PdfPCell cellItemDesProd6 = new PdfPCell(new Paragraph("TOTAL DE CODIGOS DE PRODUTOS COM SALDO DISPONIVEL = " + quantPecasModelo.ToString(), fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 5,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                        };
                                        PdfPCell cellItemClasse6 = new PdfPCell(new Paragraph(porcentatge.ToString() + "%", fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 2,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                            HorizontalAlignment = Element.ALIGN_RIGHT,
                                        };
                                        dadosTable.AddCell(cellItem6);
                                        dadosTable.AddCell(cellItemDesProd6);
                                        dadosTable.AddCell(cellItemClasse6);
                                        cellItemDesProd6 = new PdfPCell(new Paragraph($"TOTAL DE CODIGOS DE PRODUTOS COM SALDO DISPONIVEL CLASSIFICADOS COMO J0 = {quantPecasModeloSaldo}", fontLabel))
                                        {
                                            Rowspan = 1,
                                            Colspan = 5,
                                            Border = PdfPCell.NO_BORDER,
                                            FixedHeight = 15,
                                        };
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellItemDesProd6);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        dadosTable.AddCell(cellLinhaVazia);
                                        break;
                                }
                                // Separator after every group, including the last one.
                                dadosTable.AddCell(cellLinhaLine);
                            }
                        }
                        // The whole body is added as one table, and iTextSharp splits it across
                        // pages; each page end triggers the header drawing.
                        document.Add(dadosTable);
                        document.Close();
                        // Closing the document first finishes the PDF in the stream.
                        // MemoryStream.ToArray still returns the bytes even if the stream has been
                        // closed.
                        return ms.ToArray();
                    }
                    catch (Exception ex)
                    {
                        // Any failure inside is rethrown as BeltaroException carrying only the
                        // original message text.
                        throw new BeltaroException(ex.Message);
                    }
                }
            }
        }
    }
}
