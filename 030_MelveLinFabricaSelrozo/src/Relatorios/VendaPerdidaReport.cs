/*
 * Builds three lost-sale spreadsheets as single-sheet .xls files named Plan1: a summary tree of
 * counts per reason, a per-record list, and a list of records where the customer bought another
 * vehicle. Each public method wraps a private builder that loads CorpoRelatorio through
 * DadosVendaPerdidaModulo when the request carries none. The builder then appends cells in a fixed
 * order: the shared Cabecalho title block, that report's column headers, then the data rows. Every
 * step writes at the row held in Linha and advances it, so Cabecalho, which resets Linha to 1,
 * must run before the header and row methods. All column positions are hard-coded.
 */
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Excel;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    /// <summary>
    /// The only state is the row cursor Linha. Each public Gera method restarts it through
    /// Cabecalho, so one instance can produce several reports one after another.
    /// </summary>
    public class VendaPerdidaReport
    {
        #region Sintético
        /// <summary>
        /// 1-based sheet row where the next cell goes. Cabecalho sets it to 1 and leaves it at 7
        /// after six title rows. The header methods then move it to 11 (summary and detail) or 9
        /// (bought another vehicle), and each row method adds one per printed line.
        /// </summary>
        private int Linha { get; set; }

        /// <summary>
        /// Summary entry point: builds the sheet from Filtros and returns it with a generated file
        /// name. Nothing here catches exceptions, so failures in loading, lookups or file
        /// generation reach the caller unchanged.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcelSintetico(VendaPerdidaExcelRequest Filtros)
        {

            // The name is VendaPerdida_ followed by the local time as day, month, four-digit year,
            // 24-hour hour, minutes and seconds, with no separators. The two analytic entry points
            // use the same pattern, so the name alone does not tell the three reports apart.
            return new RetornaPlanilhaExcel
            {
                nomeArquivo = $"VendaPerdida_{DateTime.Now.ToString("ddMMyyyyHHmmss")}.xls",
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilhaSintetica(Filtros), true)
            };
        }

        /// <summary>
        /// Resolves the data, then lays out the title block, the two band rows plus column labels,
        /// and the three-level count tree, all on one sheet.
        /// </summary>
        private PlanilhaExcel GerarPlanilhaSintetica(VendaPerdidaExcelRequest Filtros)
        {
            // A list with no items is treated like a missing one, so the data is queried. Count is
            // never negative, so the <= 0 test amounts to an emptiness check.
            if (Filtros.CorpoRelatorio == null || Filtros.CorpoRelatorio.Count <= 0)
            {
                // The loaded list is stored back on the request, so the row step below reads it
                // from Filtros.CorpoRelatorio just like a body the caller supplied.
                Filtros.CorpoRelatorio = new DadosVendaPerdidaModulo().ObterVendaPerdida(Filtros);
            }
            else
            {
                // When the caller already supplies rows, no query runs. Only ValidarFiltros is
                // called on the request, and the supplied rows are printed as they are.
                DadosVendaPerdidaModulo.ValidarFiltros(Filtros);
            }

            var Celulas = new List<InformacaoPlanilha>();

            // The 7 is the last column of the title merges, so titles span columns 1 to 7 even
            // though the summary table reaches column 24.
            Cabecalho(ref Celulas, Filtros, 7);
            SinteticoCabecalhoColunas(ref Celulas);
            // If the loader hands back null, the sheet still gets the title block and column
            // headers, but no data rows.
            if (Filtros.CorpoRelatorio != null)
            {
                SinteticoLinhas(ref Celulas, Filtros.CorpoRelatorio);
            }

            // The sheet is always named Plan1 and the format is XLS, matching the .xls extension
            // in the file name.
            return new PlanilhaExcel(
             ExcelFileExtension.XLS,
             new PlanilhaModel("Plan1", Celulas)
            );
        }

        /// <summary>
        /// Writes six merged title rows, rows 1 to 6, each spanning columns 1 to LastCol, and
        /// leaves Linha at 7. All three request types are passed here as a VendaPerdidaRequest.
        /// Only filter fields are read: EmpresaRevenda, the two dates, Familia with Empresa,
        /// Usuario and Interesse.
        /// </summary>
        private void Cabecalho(ref List<InformacaoPlanilha> Celulas, VendaPerdidaRequest Filtros, int LastCol)
        {
            // EmpresaRevenda must be non-null. It holds one or more dot-separated code pairs
            // separated by commas, and each pair is printed with the NOME_FANTASIA that
            // GerRevendaModulo returns for it.
            string DescFilial;
            //Filial
            #region Filial
            if (Filtros.EmpresaRevenda.Contains(','))
            {
                // The plural label is chosen as soon as one comma is present. For example,
                // "1.2,1.5" gives "Filiais: 1.2 - A, 1.5 - B", where A and B are the looked-up
                // names.
                DescFilial = "Filiais: ";
                // conector is empty before the first entry and ", " afterwards, so separators
                // appear only between entries.
                string conector = "";
                string[] empresaRevenda = Filtros.EmpresaRevenda.Split(',');
                foreach (var item in empresaRevenda)
                {
                    // Each entry must contain a dot. Without one, index 1 lies outside the split
                    // array and an IndexOutOfRangeException is thrown. Any parts after the second
                    // are ignored.
                    string[] empresaRevendaCodigo = item.Split('.');
                    // The entry text is printed exactly as given. Its first and second parts go
                    // through ToInt and are then used as the two codes for the lookup.
                    DescFilial += conector + item + " - " + GerRevendaModulo.BuscaGerRevenda(empresaRevendaCodigo[0].ToInt(), empresaRevendaCodigo[1].ToInt(), "NOME_FANTASIA");
                    conector = ", ";
                }
            }
            else
            {
                // Single entry without a comma: for example, "1.2" gives "Filial: 1.2 - A". The
                // same dot rule as above applies.
                DescFilial = "Filial: ";
                string conector = "";
                var empresaRevenda = Filtros.EmpresaRevenda.Split('.');
                // conector is always empty on this branch, so the text is simply the entry, a dash
                // and the looked-up name.
                DescFilial += conector + Filtros.EmpresaRevenda + " - " + GerRevendaModulo.BuscaGerRevenda(empresaRevenda[0].ToInt(), empresaRevenda[1].ToInt(), "NOME_FANTASIA");
            }
            #endregion

            // Resetting the shared cursor here is what lets the same instance build another report
            // later. Every later step relies on the title block ending at row 6.
            Linha = 1;
            int FirstCol = 1;
            // One merge object serves all six title rows and is edited in place. Only FirstRow and
            // LastRow change between rows; the columns stay 1 to LastCol.
            var Mesclada = new ExcelMergeCellClass { FirstRow = Linha, LastRow = Linha, FirstCol = FirstCol, LastCol = LastCol };
            // Row 1 carries the report title in style TITULO_01. The remaining five title rows use
            // TITULO_02.
            Celulas.Add(new InformacaoPlanilha(Linha, FirstCol, ExcelStyle.TITULO_01, "RELATÓRIO DE VENDA PERDIDA", true, Mesclada));
            ++Linha;
            Mesclada.FirstRow = Linha;
            Mesclada.LastRow = Linha;
            Celulas.Add(new InformacaoPlanilha(Linha, FirstCol, ExcelStyle.TITULO_02, $"{DescFilial}", true, Mesclada));
            ++Linha;
            Mesclada.FirstRow = Linha;
            Mesclada.LastRow = Linha;
            // A missing DataIni or DataFim falls back to DateTime.MinValue, which prints as
            // 01/01/0001. In a .NET custom format the '/' stands for the current culture's date
            // separator, so the printed separator follows the thread culture.
            Celulas.Add(new InformacaoPlanilha(Linha, FirstCol, ExcelStyle.TITULO_02, $"Período: {Filtros.DataIni.GetValueOrDefault().ToString("dd/MM/yyyy")} até {Filtros.DataFim.GetValueOrDefault().ToString("dd/MM/yyyy")}", true, Mesclada));
            ++Linha;
            Mesclada.FirstRow = Linha;
            Mesclada.LastRow = Linha;
            // A Familia of 0 or less prints TODAS. A positive value is described through
            // VeiFamiliaModulo using Filtros.Empresa together with the family code.
            Celulas.Add(new InformacaoPlanilha(Linha, FirstCol, ExcelStyle.TITULO_02, $"Família: {(Filtros.Familia > 0 ? new VeiFamiliaModulo().ObterDescricao(Filtros.Empresa, Filtros.Familia) : "TODAS")}", true, Mesclada));
            ++Linha;
            Mesclada.FirstRow = Linha;
            Mesclada.LastRow = Linha;
            // Shows the user name from GerUsuario and the local generation time, so two exports
            // with identical filters still differ in this row.
            Celulas.Add(new InformacaoPlanilha(Linha, FirstCol, ExcelStyle.TITULO_02, $"Gerado por: {GerUsuario.BuscaNome(Filtros.Usuario)} - {DateTime.Now.ToString("dd/MM/yyyy HH:mm")}", true, Mesclada));
            ++Linha;
            Mesclada.FirstRow = Linha;
            Mesclada.LastRow = Linha;
            // The interest text comes from the static AtendimentoAoClienteReport.Interesse. This
            // code only passes the raw Filtros.Interesse value through.
            Celulas.Add(new InformacaoPlanilha(Linha, FirstCol, ExcelStyle.TITULO_02, $"Interesse: {AtendimentoAoClienteReport.Interesse(Filtros.Interesse)}", true, Mesclada));
            // Leaves Linha at 7, the first row the column-header methods write to.
            ++Linha;
        }

        /// <summary>
        /// Writes the summary header from row 7: a band row, a subgroup row, and labels that each
        /// merge rows 9 and 10. It then moves Linha to 11. Columns 1 to 3 get no header cells. The
        /// row method uses those columns to indent the three tree levels.
        /// </summary>
        private void SinteticoCabecalhoColunas(ref List<InformacaoPlanilha> Celulas)
        {
            #region Cabecalho
            // Band on row 7 over columns 8 to 24, the reason-count columns. Columns 4 to 7 get no
            // band title.
            var Mesclada = new ExcelMergeCellClass { FirstRow = Linha, LastRow = Linha, FirstCol = 8, LastCol = 24 };
            #region Bordas
            // Style-only cells for columns 9 to 24 carry the header style across every cell under
            // the merge. Column 8 gets its style from the labelled cell added right after.
            Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 15, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 16, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 19, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 20, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 21, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 22, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 23, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 24, ExcelStyle.TITULOCOLUNAS_500));
            #endregion
            // The text goes into the merge's first column, and the merge extends it through column
            // 24.
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, "Não Fechou Negócio na Concessionária", true, Mesclada));
            // Moves to row 8 for the two subgroup bands.
            Linha += 1;
            #region Bordas
            Mesclada.FirstRow = Linha;
            Mesclada.LastRow = Linha;
            // Prática Comercial covers columns 8 to 15, the span of the labels Preço through
            // Outros on the label row.
            Mesclada.FirstCol = 8;
            Mesclada.LastCol = 15;
            Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 15, ExcelStyle.TITULOCOLUNAS_500));
            #endregion
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, "Prática Comercial", true, Mesclada));
            #region Bordas
            // Produto covers columns 16 to 24, from Design through the second Outros. Only the
            // columns change here; the row stays 8.
            Mesclada.FirstCol = 16;
            Mesclada.LastCol = 24;
            Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 19, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 20, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 21, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 22, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 23, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 24, ExcelStyle.TITULOCOLUNAS_500));
            #endregion
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, "Produto", true, Mesclada));
            // Moves to row 9, the upper of the two rows that each column label spans.
            Linha += 1;
            #region Bordas
            Mesclada.FirstRow = Linha;
            // From here on, every label merges rows 9 and 10 of a single column, so FirstCol and
            // LastCol are always set to the same value.
            Mesclada.LastRow = Linha + 1;
            Mesclada.FirstCol = 4;
            Mesclada.LastCol = 4;
            // For each label, a style-only cell goes on the lower row (LastRow, row 10) and the
            // labelled, merged cell on the upper row. This pair repeats for each of columns 4 to
            // 24.
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            // Environment.NewLine breaks the label into lines inside the tall merged cell. This
            // first label is placed with Mesclada.FirstRow, while later ones use Linha; both hold
            // the same row.
            Celulas.Add(new InformacaoPlanilha(Mesclada.FirstRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Fichas {Environment.NewLine}Venda {Environment.NewLine}Perdida", true, Mesclada));
            Mesclada.FirstCol = 5;
            Mesclada.LastCol = 5;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Comprou {Environment.NewLine}Outro  Veíc.", true, Mesclada));
            Mesclada.FirstCol = 6;
            Mesclada.LastCol = 6;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Sem {Environment.NewLine}Interesse {Environment.NewLine}Adquirir", true, Mesclada));
            Mesclada.FirstCol = 7;
            Mesclada.LastCol = 7;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Probl. {Environment.NewLine}Contato", true, Mesclada));
            Mesclada.FirstCol = 8;
            Mesclada.LastCol = 8;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            // Columns 8 to 15 are the commercial-practice reasons. The row method fills them from
            // QtdPreco through QtdPraticaOutros in this same order.
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Preço", true, Mesclada));
            Mesclada.FirstCol = 9;
            Mesclada.LastCol = 9;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Sinal", true, Mesclada));
            Mesclada.FirstCol = 10;
            Mesclada.LastCol = 10;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Taxa {Environment.NewLine}Financ.", true, Mesclada));
            Mesclada.FirstCol = 11;
            Mesclada.LastCol = 11;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Aval. {Environment.NewLine}Usado", true, Mesclada));
            Mesclada.FirstCol = 12;
            Mesclada.LastCol = 12;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Entrega", true, Mesclada));
            Mesclada.FirstCol = 13;
            Mesclada.LastCol = 13;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Atend.", true, Mesclada));
            Mesclada.FirstCol = 14;
            Mesclada.LastCol = 14;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Mom. {Environment.NewLine}Financ.", true, Mesclada));
            Mesclada.FirstCol = 15;
            Mesclada.LastCol = 15;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Outros", true, Mesclada));
            Mesclada.FirstCol = 16;
            Mesclada.LastCol = 16;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            // Columns 16 to 24 are the product reasons, filled from QtdDesign through
            // QtdProdutoOutros.
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Design", true, Mesclada));
            Mesclada.FirstCol = 17;
            Mesclada.LastCol = 17;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Qualid.", true, Mesclada));
            Mesclada.FirstCol = 18;
            Mesclada.LastCol = 18;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Conforto", true, Mesclada));
            Mesclada.FirstCol = 19;
            Mesclada.LastCol = 19;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Equip.", true, Mesclada));
            Mesclada.FirstCol = 20;
            Mesclada.LastCol = 20;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Espaço {Environment.NewLine}Interno", true, Mesclada));
            Mesclada.FirstCol = 21;
            Mesclada.LastCol = 21;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Desemp. {Environment.NewLine}Motor", true, Mesclada));
            Mesclada.FirstCol = 22;
            Mesclada.LastCol = 22;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Porta {Environment.NewLine}Malas", true, Mesclada));
            Mesclada.FirstCol = 23;
            Mesclada.LastCol = 23;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Visib.", true, Mesclada));
            Mesclada.FirstCol = 24;
            Mesclada.LastCol = 24;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Outros", true, Mesclada));

            // Two increments step past both halves of the merged labels, so data starts at row 11.
            Linha += 1;
            Linha += 1;
            #endregion
            #endregion
        }

        /// <summary>
        /// Prints the tree depth-first. Each top-level item gets a row with its name in column 1,
        /// then each of its SubNiveis gets a row named in column 2, followed by that sub-level's
        /// Nivel3 entries named in column 3. All levels share count columns 4 to 24 in the same
        /// order. For example, one item with two sub-levels of three entries each prints 1 + 2 + 6
        /// = 9 rows.
        /// </summary>
        private void SinteticoLinhas(ref List<InformacaoPlanilha> Celulas, List<VendaPerdidaResult> Linhas)
        {
            foreach (VendaPerdidaResult item in Linhas)
            {
                // Nivel1 must be set on every item. Its DesNivel is the only text in columns 1 to
                // 3 on this row.
                Celulas.Add(new InformacaoPlanilha(Linha, 1, ExcelStyle.LINHABASE_500, item.Nivel1.DesNivel, true));
                // Columns 2 and 3 get the row style but no value, so the base style runs unbroken
                // next to the level-1 name.
                Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.LINHABASE_500));
                Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.LINHABASE_500));
                // Column 4 holds the record count, column 5 bought another vehicle, column 6 no
                // interest and column 7 contact problem, matching the labels written by
                // SinteticoCabecalhoColunas.
                Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.LINHABASE_500, item.Nivel1.QtdFichas, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.LINHABASE_500, item.Nivel1.QtdComprouOutroVeiculo, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.LINHABASE_500, item.Nivel1.QtdNaoTemInteresse, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.LINHABASE_500, item.Nivel1.QtdProblemaContato, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.LINHABASE_500, item.Nivel1.QtdPreco, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.LINHABASE_500, item.Nivel1.QtdExigenciaSinal, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.LINHABASE_500, item.Nivel1.QtdTaxaFinanciamento, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.LINHABASE_500, item.Nivel1.QtdAvaliacaoUsado, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.LINHABASE_500, item.Nivel1.QtdPrazoEntrega, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.LINHABASE_500, item.Nivel1.QtdPosturaConsultor, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.LINHABASE_500, item.Nivel1.QtdMomentoFinanceiro, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 15, ExcelStyle.LINHABASE_500, item.Nivel1.QtdPraticaOutros, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 16, ExcelStyle.LINHABASE_500, item.Nivel1.QtdDesign, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.LINHABASE_500, item.Nivel1.QtdQualidade, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.LINHABASE_500, item.Nivel1.QtdConforto, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 19, ExcelStyle.LINHABASE_500, item.Nivel1.QtdEquipamentos, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 20, ExcelStyle.LINHABASE_500, item.Nivel1.QtdEspacoInterno, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 21, ExcelStyle.LINHABASE_500, item.Nivel1.QtdDesempenho, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 22, ExcelStyle.LINHABASE_500, item.Nivel1.QtdPortaMalas, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 23, ExcelStyle.LINHABASE_500, item.Nivel1.QtdVisibilidade, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 24, ExcelStyle.LINHABASE_500, item.Nivel1.QtdProdutoOutros, true));
                ++Linha;
                // SubNiveis is iterated without a null check, so every item needs at least an
                // empty list. The same holds for Nivel3 on each sub-level below.
                foreach (VendaPerdidaSubNiveisResult SubItem in item.SubNiveis)
                {
                    // No cell is added in column 1 of a level-2 row. That gap sets the row
                    // visually one step in from its parent.
                    Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.LINHABASE_500, SubItem.Nivel2.DesNivel, true));
                    // Column 3 receives a style-only cell, just as columns 2 and 3 did on the
                    // parent row.
                    Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.LINHABASE_500));
                    Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdFichas, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdComprouOutroVeiculo, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdNaoTemInteresse, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdProblemaContato, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdPreco, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdExigenciaSinal, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdTaxaFinanciamento, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdAvaliacaoUsado, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdPrazoEntrega, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdPosturaConsultor, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdMomentoFinanceiro, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 15, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdPraticaOutros, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 16, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdDesign, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdQualidade, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdConforto, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 19, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdEquipamentos, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 20, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdEspacoInterno, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 21, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdDesempenho, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 22, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdPortaMalas, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 23, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdVisibilidade, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 24, ExcelStyle.LINHABASE_500, SubItem.Nivel2.QtdProdutoOutros, true));
                    ++Linha;
                    // Nivel3 entries are leaf rows. Each carries the same count fields directly,
                    // with no further nesting.
                    foreach (VendaPerdidaNivelResult NivelItem in SubItem.Nivel3)
                    {
                        // Columns 1 and 2 get no cells on a level-3 row, leaving only the name in
                        // column 3 to mark its depth.
                        Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.LINHABASE_500, NivelItem.DesNivel, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.LINHABASE_500, NivelItem.QtdFichas, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.LINHABASE_500, NivelItem.QtdComprouOutroVeiculo, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.LINHABASE_500, NivelItem.QtdNaoTemInteresse, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.LINHABASE_500, NivelItem.QtdProblemaContato, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.LINHABASE_500, NivelItem.QtdPreco, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.LINHABASE_500, NivelItem.QtdExigenciaSinal, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.LINHABASE_500, NivelItem.QtdTaxaFinanciamento, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.LINHABASE_500, NivelItem.QtdAvaliacaoUsado, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.LINHABASE_500, NivelItem.QtdPrazoEntrega, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.LINHABASE_500, NivelItem.QtdPosturaConsultor, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.LINHABASE_500, NivelItem.QtdMomentoFinanceiro, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 15, ExcelStyle.LINHABASE_500, NivelItem.QtdPraticaOutros, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 16, ExcelStyle.LINHABASE_500, NivelItem.QtdDesign, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.LINHABASE_500, NivelItem.QtdQualidade, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.LINHABASE_500, NivelItem.QtdConforto, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 19, ExcelStyle.LINHABASE_500, NivelItem.QtdEquipamentos, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 20, ExcelStyle.LINHABASE_500, NivelItem.QtdEspacoInterno, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 21, ExcelStyle.LINHABASE_500, NivelItem.QtdDesempenho, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 22, ExcelStyle.LINHABASE_500, NivelItem.QtdPortaMalas, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 23, ExcelStyle.LINHABASE_500, NivelItem.QtdVisibilidade, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 24, ExcelStyle.LINHABASE_500, NivelItem.QtdProdutoOutros, true));
                        // Linha is never reset between top-level items, so all levels of all items
                        // print as one continuous block with no blank rows.
                        ++Linha;
                    }
                }
            }
        }

        #endregion

        #region Analítico
        /// <summary>
        /// Detail entry point. It uses the same file-name pattern and generation path as the
        /// summary, but is built from a VendaPerdidaDetalhesExcelRequest.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcelAnalitico(VendaPerdidaDetalhesExcelRequest Filtros)
        {

            return new RetornaPlanilhaExcel
            {
                nomeArquivo = $"VendaPerdida_{DateTime.Now.ToString("ddMMyyyyHHmmss")}.xls",
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilhaAnalitica(Filtros), true)
            };
        }
        /// <summary>
        /// Same flow as GerarPlanilhaSintetica: load or validate, title block, headers, then one
        /// row per record.
        /// </summary>
        private PlanilhaExcel GerarPlanilhaAnalitica(VendaPerdidaDetalhesExcelRequest Filtros)
        {
            // A null or empty body triggers ObterVendaPerdidaDetalhes, and the result is kept on
            // the request.
            if (Filtros.CorpoRelatorio == null || Filtros.CorpoRelatorio.Count <= 0)
            {
                Filtros.CorpoRelatorio = new DadosVendaPerdidaModulo().ObterVendaPerdidaDetalhes(Filtros);
            }
            else
            {
                // With a supplied body, only DetalhesValidarFiltros runs before printing.
                DadosVendaPerdidaModulo.DetalhesValidarFiltros(Filtros);
            }

            var Celulas = new List<InformacaoPlanilha>();

            // Titles still merge columns 1 to 7 here, while the table below is 27 columns wide.
            Cabecalho(ref Celulas, Filtros, 7);
            AnaliticoCabecalhoColunas(ref Celulas);
            // A null body leaves a sheet with the title block and headers only.
            if (Filtros.CorpoRelatorio != null)
            {
                AnaliticoLinhas(ref Celulas, Filtros.CorpoRelatorio);
            }

            return new PlanilhaExcel(
             ExcelFileExtension.XLS,
             new PlanilhaModel("Plan1", Celulas)
            );
        }
        /// <summary>
        /// Header for the per-record list, starting at row 7. It writes a band row, three subgroup
        /// bands on row 8, and two-row labels across columns 1 to 27, and ends with Linha at 11.
        /// </summary>
        private void AnaliticoCabecalhoColunas(ref List<InformacaoPlanilha> Celulas)
        {
            // The row 7 band covers columns 8 to 27, the twenty reason and response columns.
            // Columns 1 to 7 have no band title on this row.
            var Mesclada = new ExcelMergeCellClass { FirstRow = Linha, LastRow = Linha, FirstCol = 8, LastCol = 27 };
            #region Bordas
            Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 15, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 16, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 19, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 20, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 21, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 22, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 23, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 24, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 25, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 26, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 27, ExcelStyle.TITULOCOLUNAS_500));
            #endregion
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, "Não Fechou Negócio na Concessionária", true, Mesclada));
            // Row 8 holds the three subgroup bands.
            Linha += 1;
            #region Bordas
            Mesclada.FirstRow = Linha;
            Mesclada.LastRow = Linha;
            // Dados da Ficha spans columns 1 to 7, the record's own fields: Ficha, the two dates,
            // Família, Modelo, Cliente and Vendedor.
            Mesclada.FirstCol = 1;
            Mesclada.LastCol = 7;
            Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.TITULOCOLUNAS_500));
            #endregion
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, "Dados da Ficha", true, Mesclada));
            #region Bordas
            // Prática Comercial spans columns 8 to 15, the same span and labels as in the summary.
            Mesclada.FirstCol = 8;
            Mesclada.LastCol = 15;
            Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 15, ExcelStyle.TITULOCOLUNAS_500));
            #endregion
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, "Prática Comercial", true, Mesclada));
            #region Bordas
            // Produto here runs to column 27. Besides the nine product reasons, it also covers
            // Verbalização, Novo and Recusa in columns 25 to 27.
            Mesclada.FirstCol = 16;
            Mesclada.LastCol = 27;
            Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 19, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 20, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 21, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 22, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 23, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 24, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 25, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 26, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 27, ExcelStyle.TITULOCOLUNAS_500));
            #endregion
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, "Produto", true, Mesclada));

            Linha += 1;
            #region Bordas
            Mesclada.FirstRow = Linha;
            // Uses the same two-row label pattern as the summary: a style-only cell on LastRow and
            // the labelled merged cell on Linha, one column at a time from 1 to 27.
            Mesclada.LastRow = Linha + 1;
            Mesclada.FirstCol = 1;
            Mesclada.LastCol = 1;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, "Ficha", true, Mesclada));
            Mesclada.FirstCol = 2;
            Mesclada.LastCol = 2;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, "Data Abertura", true, Mesclada));
            Mesclada.FirstCol = 3;
            Mesclada.LastCol = 3;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, "Data Venda Perdida", true, Mesclada));
            Mesclada.FirstCol = 4;
            Mesclada.LastCol = 4;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, "Família", true, Mesclada));
            Mesclada.FirstCol = 5;
            Mesclada.LastCol = 5;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, "Modelo", true, Mesclada));
            Mesclada.FirstCol = 6;
            Mesclada.LastCol = 6;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, "Cliente", true, Mesclada));
            Mesclada.FirstCol = 7;
            Mesclada.LastCol = 7;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, "Vendedor", true, Mesclada));
            Mesclada.FirstCol = 8;
            Mesclada.LastCol = 8;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Preço", true, Mesclada));
            Mesclada.FirstCol = 9;
            Mesclada.LastCol = 9;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Sinal", true, Mesclada));
            Mesclada.FirstCol = 10;
            Mesclada.LastCol = 10;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Taxa {Environment.NewLine}Financ.", true, Mesclada));
            Mesclada.FirstCol = 11;
            Mesclada.LastCol = 11;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Aval. {Environment.NewLine}Usado", true, Mesclada));
            Mesclada.FirstCol = 12;
            Mesclada.LastCol = 12;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Entrega", true, Mesclada));
            Mesclada.FirstCol = 13;
            Mesclada.LastCol = 13;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Atend.", true, Mesclada));
            Mesclada.FirstCol = 14;
            Mesclada.LastCol = 14;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Mom. {Environment.NewLine}Financ.", true, Mesclada));
            Mesclada.FirstCol = 15;
            Mesclada.LastCol = 15;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Outros", true, Mesclada));
            Mesclada.FirstCol = 16;
            Mesclada.LastCol = 16;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Design", true, Mesclada));
            Mesclada.FirstCol = 17;
            Mesclada.LastCol = 17;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Qualid.", true, Mesclada));
            Mesclada.FirstCol = 18;
            Mesclada.LastCol = 18;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Conforto", true, Mesclada));
            Mesclada.FirstCol = 19;
            Mesclada.LastCol = 19;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Equip.", true, Mesclada));
            Mesclada.FirstCol = 20;
            Mesclada.LastCol = 20;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Espaço {Environment.NewLine}Interno", true, Mesclada));
            Mesclada.FirstCol = 21;
            Mesclada.LastCol = 21;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Desemp. {Environment.NewLine}Motor", true, Mesclada));
            Mesclada.FirstCol = 22;
            Mesclada.LastCol = 22;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Porta {Environment.NewLine}Malas", true, Mesclada));
            Mesclada.FirstCol = 23;
            Mesclada.LastCol = 23;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Visib.", true, Mesclada));
            Mesclada.FirstCol = 24;
            Mesclada.LastCol = 24;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Outros", true, Mesclada));
            Mesclada.FirstCol = 25;
            Mesclada.LastCol = 25;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            // Columns 25 to 27 exist only in this layout. The row method fills them with
            // Verbalizacao, Interesse and ProblemaContato in that order.
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Verbalização", true, Mesclada));
            Mesclada.FirstCol = 26;
            Mesclada.LastCol = 26;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Novo", true, Mesclada));
            Mesclada.FirstCol = 27;
            Mesclada.LastCol = 27;
            Celulas.Add(new InformacaoPlanilha(Mesclada.LastRow, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, $"Recusa", true, Mesclada));

            // Skips both label rows, so records start at row 11.
            Linha += 1;
            Linha += 1;
            #endregion
        }

        /// <summary>
        /// Prints one row per detail record in columns 1 to 27, following the header order, and
        /// moves Linha down one per record. No grouping or totals are written.
        /// </summary>
        private void AnaliticoLinhas(ref List<InformacaoPlanilha> Celulas, List<VendaPerdidaDetalhesResult> Linhas)
        {
            foreach (VendaPerdidaDetalhesResult item in Linhas)
            {
                Celulas.Add(new InformacaoPlanilha(Linha, 1, ExcelStyle.LINHABASE_500, item.Ficha, true));
                // Dates use the constructor overload that takes a format string, here dd/MM/yyyy,
                // instead of the overload with a trailing flag.
                Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.LINHABASE_500, item.DtaAbertura, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.LINHABASE_500, item.DtaVendaPerdida, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.LINHABASE_500, item.DesFamilia, true));
                // Some cells use the overload without the trailing true: DesModelo here, and
                // PraticaOutros, ProdutoOutros, Verbalizacao and ProblemaContato below.
                Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.LINHABASE_500, item.DesModelo));
                Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.LINHABASE_500, item.ClienteNome, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.LINHABASE_500, item.VendedorNome, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.LINHABASE_500, item.Preco, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.LINHABASE_500, item.ExigenciaSinal, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.LINHABASE_500, item.TaxaFinanciamento, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.LINHABASE_500, item.AvaliacaoUsado, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.LINHABASE_500, item.PrazoEntrega, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.LINHABASE_500, item.PosturaConsultor, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.LINHABASE_500, item.MomentoFinanceiro, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 15, ExcelStyle.LINHABASE_500, item.PraticaOutros));
                Celulas.Add(new InformacaoPlanilha(Linha, 16, ExcelStyle.LINHABASE_500, item.Design, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.LINHABASE_500, item.Qualidade, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.LINHABASE_500, item.Conforto, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 19, ExcelStyle.LINHABASE_500, item.Equipamentos, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 20, ExcelStyle.LINHABASE_500, item.EspacoInterno, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 21, ExcelStyle.LINHABASE_500, item.Desempenho, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 22, ExcelStyle.LINHABASE_500, item.PortaMalas, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 23, ExcelStyle.LINHABASE_500, item.Visibilidade, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 24, ExcelStyle.LINHABASE_500, item.ProdutoOutros));
                Celulas.Add(new InformacaoPlanilha(Linha, 25, ExcelStyle.LINHABASE_500, item.Verbalizacao));
                // Column 26, labelled Novo, receives item.Interesse. Column 27, labelled Recusa,
                // receives item.ProblemaContato.
                Celulas.Add(new InformacaoPlanilha(Linha, 26, ExcelStyle.LINHABASE_500, item.Interesse, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 27, ExcelStyle.LINHABASE_500, item.ProblemaContato));
                // One row per record; no blank row is left between records.
                ++Linha;
            }
        }
        #endregion

        #region Analítico Comprou Outro Veículo
        /// <summary>
        /// Entry point for records where the customer bought another vehicle. It uses the same
        /// file-name pattern as the other two reports.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcelAnaliticoComprouOutroVeiculo(VendaPerdidaDetalhesComprouOutroVeiculoExcelRequest Filtros)
        {

            return new RetornaPlanilhaExcel
            {
                nomeArquivo = $"VendaPerdida_{DateTime.Now.ToString("ddMMyyyyHHmmss")}.xls",
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilhaAnaliticaComprouOutroVeiculo(Filtros), true)
            };
        }
        /// <summary>
        /// Same load-or-validate flow, with ObterVendaPerdidaDetalhesComprouOutroVeiculo and
        /// DetalhesComprouOutroVeiculoValidarFiltros.
        /// </summary>
        private PlanilhaExcel GerarPlanilhaAnaliticaComprouOutroVeiculo(VendaPerdidaDetalhesComprouOutroVeiculoExcelRequest Filtros)
        {
            if (Filtros.CorpoRelatorio == null || Filtros.CorpoRelatorio.Count <= 0)
            {
                Filtros.CorpoRelatorio = new DadosVendaPerdidaModulo().ObterVendaPerdidaDetalhesComprouOutroVeiculo(Filtros);
            }
            else
            {
                DadosVendaPerdidaModulo.DetalhesComprouOutroVeiculoValidarFiltros(Filtros);
            }

            var Celulas = new List<InformacaoPlanilha>();

            // 14 matches this table's width, so the title rows span all of its columns.
            Cabecalho(ref Celulas, Filtros, 14);
            AnaliticoComprouOutroVeiculoCabecalhoColunas(ref Celulas);
            if (Filtros.CorpoRelatorio != null)
            {
                AnaliticoComprouOutroVeiculoLinhas(ref Celulas, Filtros.CorpoRelatorio);
            }

            return new PlanilhaExcel(
             ExcelFileExtension.XLS,
             new PlanilhaModel("Plan1", Celulas)
            );
        }
        /// <summary>
        /// Writes two header rows only: the bands on row 7 and single-row labels on row 8. It
        /// leaves Linha at 9.
        /// </summary>
        private void AnaliticoComprouOutroVeiculoCabecalhoColunas(ref List<InformacaoPlanilha> Celulas)
        {
            // Dados da Ficha spans columns 1 to 8 here, one more than in the detail list, because
            // Interesse sits in column 4 among the record fields.
            var Mesclada = new ExcelMergeCellClass { FirstRow = Linha, LastRow = Linha, FirstCol = 1, LastCol = 8 };
            #region Bordas
            Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.TITULOCOLUNAS_500));
            #endregion
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, "Dados da Ficha", true, Mesclada));
            #region Bordas
            // Comprou Outro Veículo spans columns 9 to 14, over the labels Novo/Usado, Marca,
            // Veículo, Empresa, Valor and Verbalização.
            Mesclada.FirstCol = 9;
            Mesclada.LastCol = 14;
            Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.TITULOCOLUNAS_500));
            Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.TITULOCOLUNAS_500));
            #endregion
            Celulas.Add(new InformacaoPlanilha(Linha, Mesclada.FirstCol, ExcelStyle.TITULOCOLUNAS_500, "Comprou Outro Veículo", true, Mesclada));
            // These labels occupy one row each without merges, so no style-only companion cells
            // are added.
            Linha += 1;
            Celulas.Add(new InformacaoPlanilha(Linha, 1, ExcelStyle.TITULOCOLUNAS_500, "Ficha", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.TITULOCOLUNAS_500, "Data Abertura", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.TITULOCOLUNAS_500, "Data Venda Perida", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.TITULOCOLUNAS_500, "Interesse", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.TITULOCOLUNAS_500, "Família", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.TITULOCOLUNAS_500, "Modelo", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.TITULOCOLUNAS_500, "Cliente", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.TITULOCOLUNAS_500, "Vendedor", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.TITULOCOLUNAS_500, "Novo/Usado", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.TITULOCOLUNAS_500, "Marca", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.TITULOCOLUNAS_500, "Veículo", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.TITULOCOLUNAS_500, "Empresa", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.TITULOCOLUNAS_500, "Valor", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.TITULOCOLUNAS_500, "Verbalização", true));

            // A single increment: data starts right below the label row, at row 9.
            Linha += 1;
        }

        /// <summary>
        /// Prints one row per record in columns 1 to 14, following the label order, and advances
        /// Linha after each.
        /// </summary>
        private void AnaliticoComprouOutroVeiculoLinhas(ref List<InformacaoPlanilha> Celulas, List<VendaPerdidaDetalhesComprouOutroVeiculoResult> Linhas)
        {
            foreach (VendaPerdidaDetalhesComprouOutroVeiculoResult item in Linhas)
            {
                Celulas.Add(new InformacaoPlanilha(Linha, 1, ExcelStyle.LINHABASE_500, item.Ficha, true));
                // Both dates use the dd/MM/yyyy format overload, as in the detail list.
                Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.LINHABASE_500, item.DtaAbertura, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.LINHABASE_500, item.DtaVendaPerdida, "dd/MM/yyyy"));
                // Interesse comes in column 4, before Família, whereas the detail list puts its
                // Interesse value near the end.
                Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.LINHABASE_500, item.Interesse, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.LINHABASE_500, item.DesFamilia, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.LINHABASE_500, item.DesModelo, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.LINHABASE_500, item.ClienteNome, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.LINHABASE_500, item.VendedorNome, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.LINHABASE_500, item.NovoUsado));
                Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.LINHABASE_500, item.Marca));
                Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.LINHABASE_500, item.Veiculo));
                Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.LINHABASE_500, item.Empresa));
                // Valor is written as text formatted as pt-BR currency; for example, 1234.5
                // becomes R$ 1.234,50. Because it is a string, the cell holds text rather than a
                // number.
                Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.LINHABASE_500, string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:C}", item.Valor), true));
                Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.LINHABASE_500, item.Verbalizacao));
                // Advances after each record, so the last record ends the sheet with no trailing
                // rows.
                ++Linha;
            }
        }
        #endregion
    }
}
