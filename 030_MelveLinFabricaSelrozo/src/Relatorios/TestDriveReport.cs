/*
 * Builds the test drive report as an .xls workbook in two shapes: a synthetic sheet of counts
 * nested in up to three levels, and an analytic sheet with one row per record. Each public method
 * takes a request and fills its report body from DadosTestDriveModulo when the caller sent none.
 * It then builds a PlanilhaExcel and hands it to CarregaPlanilhaExcel for the file bytes. The
 * sheet is a flat list of InformacaoPlanilha cells that each private step appends to through a ref
 * parameter. All steps share the Linha row cursor, so the title block must be written first, then
 * the column headers, then the data rows.
 */
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Excel;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Linq;
using static MelveLin.Utils.CNPComponentes.StringExtensionMethods;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    /// <summary>
    /// Holds the row cursor as instance state, so one instance should build one sheet at a time;
    /// two reports built at once on the same instance would move each other's rows.
    /// </summary>
    public class TestDriveReport
    {
        #region Propriedade

        /// <summary>
        /// Next row to write, counted from 1. Cabecalho resets it to 1, and every later step
        /// advances it past its own rows, so when a step returns it points one row below the last
        /// row written.
        /// </summary>
        private int Linha
        {
            get;
            set;
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Gera a Relatorio do test drive sitetico em excel
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcelSintetico(TestDriveExcelRequest Filtros)
        {
            // The file name carries the current time down to the second in
            // day-month-year-hour-minute-second order. Two reports made in the same second get the
            // same name, and the analytic report uses the same pattern.
            return new RetornaPlanilhaExcel
            {
                nomeArquivo = $"TestDrive_{DateTime.Now.ToString("ddMMyyyyHHmmss")}.xls",
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilhaSintetica(Filtros), true)
            };
        }

        /// <summary>
        /// Gera a Relatorio do test drive sitetico em excel
        /// </summary>
        private PlanilhaExcel GerarPlanilhaSintetica(TestDriveExcelRequest Filtros)
        {
            // A null or empty body (Count zero) makes the data module query the records. A body
            // sent by the caller is kept and only its filters are validated. The header lines
            // below read the filters in both cases.
            if (Filtros.CorpoRelatorio == null || Filtros.CorpoRelatorio.Count <= 0)
                Filtros.CorpoRelatorio = new DadosTestDriveModulo().ObterTestDrive(Filtros);
            else
                DadosTestDriveModulo.ValidarFiltros(Filtros);

            // Starts an empty cell list that Cabecalho, the column headers and the rows all append
            // to in that order.
            List<InformacaoPlanilha> Celulas = new List<InformacaoPlanilha>();
            // 24 is the last column of the synthetic layout: three description columns plus 21
            // count columns. It makes the title lines merge across the whole table width.
            Cabecalho(ref Celulas, Filtros, 24);

            SinteticoCabecalhoColunas(ref Celulas);

            // The query result may still be null. In that case the sheet keeps its title and
            // column headers but has no data rows.
            if (Filtros.CorpoRelatorio != null)
            {
                SinteticoLinhas(ref Celulas, Filtros.CorpoRelatorio);
            }

            // The workbook always has a single sheet named Plan1.
            return new PlanilhaExcel(ExcelFileExtension.xls, new PlanilhaModel("Plan1", Celulas));
        }

        /// <summary>
        /// Writes six merged title lines in rows 1 to 6, each spanning columns 1 to LastCol. Both
        /// request types are passed here as a TestDriveRequest. EmpresaRevenda must not be null,
        /// and each of its entries must contain a dot because the part after it is read.
        /// </summary>
        private void Cabecalho(ref List<InformacaoPlanilha> Celulas, TestDriveRequest Filtros, int LastCol)
        {
            string EmpRev;
            // A comma means several branches were chosen, so the label becomes plural and each
            // branch is listed with its name.
            if (Filtros.EmpresaRevenda.Contains(','))
            {
                EmpRev = $"Filiais: ";
                // The separator is empty before the first entry and ", " after it, so the list has
                // no leading comma.
                string virg = "";
                foreach (var item in Filtros.EmpresaRevenda.Split(','))
                {
                    // Each entry is split into two numbers for the name lookup. For "10.3,10.5"
                    // the loop looks up (10, 3) and then (10, 5), and writes "Filiais: 10.3 -
                    // <name>, 10.5 - <name>".
                    var arr = item.Split('.');
                    EmpRev += $"{virg}{item} - {GerRevendaModulo.BuscaGerRevenda(arr[0].ToInt(), arr[1].ToInt(), "NOME_FANTASIA")}";
                    virg = ", ";
                }
            }
            else
            {
                EmpRev = $"Filial: ";
                // A single entry such as "10.3" is parsed the same way, without the loop.
                var arr = Filtros.EmpresaRevenda.Split('.');
                EmpRev += $"{Filtros.EmpresaRevenda} - {GerRevendaModulo.BuscaGerRevenda(arr[0].ToInt(), arr[1].ToInt(), "NOME_FANTASIA")}";
            }

            // Rows are counted from 1. Resetting here is what lets the same instance build another
            // report, because every later step writes from this cursor.
            Linha = 1;
            int Col = 1;
            // A single merge object is re-pointed at each new row before its cell is added, always
            // spanning from column 1 to LastCol.
            ExcelMergeCellClass Merge = new ExcelMergeCellClass { FirstRow = Linha, LastRow = Linha, LastCol = LastCol, FirstCol = Col };
            Celulas.Add(new InformacaoPlanilha(Linha, Col, ExcelStyle.HeaderTitle, $"RELATÓRIO DE TEST DRIVE", true, Merge));

            Linha++;
            Merge.FirstRow = Linha; Merge.LastRow = Linha;
            Celulas.Add(new InformacaoPlanilha(Linha, Col, ExcelStyle.HeaderTitleTable, $"{EmpRev}", true, Merge));
            Linha++;
            Merge.FirstRow = Linha; Merge.LastRow = Linha;
            // A missing start or end date prints the default DateTime value, since
            // GetValueOrDefault never returns null. The occurrence label comes from the data
            // module.
            Celulas.Add(new InformacaoPlanilha(Linha, Col, ExcelStyle.HeaderTitleTable, $"Período: {Filtros.DataIni.GetValueOrDefault().ToString("dd/MM/yyyy")} até {Filtros.DataFim.GetValueOrDefault().ToString("dd/MM/yyyy")} - {DadosTestDriveModulo.Ocorrencia(Filtros.Ocorrencia)}", true, Merge));
            Linha++;
            Merge.FirstRow = Linha; Merge.LastRow = Linha;
            // A family of zero or less means no family filter, so the line shows "TODAS" and no
            // description is looked up.
            Celulas.Add(new InformacaoPlanilha(Linha, Col, ExcelStyle.HeaderTitleTable, $"Família: {(Filtros.Familia <= 0 ? "TODAS" : new VeiFamiliaModulo().ObterDescricao(Filtros.Empresa, Filtros.Familia))}", true, Merge));
            Linha++;
            Merge.FirstRow = Linha; Merge.LastRow = Linha;
            // Prints the user's name and the time the sheet was generated, to the minute.
            Celulas.Add(new InformacaoPlanilha(Linha, Col, ExcelStyle.HeaderTitleTable, $"Gerado por: {GerUsuario.BuscaNome(Filtros.Usuario)} - {DateTime.Now.ToString("dd/MM/yyyy HH:mm")}", true, Merge));
            Linha++;
            Merge.FirstRow = Linha; Merge.LastRow = Linha;
            // The interest label is built by the customer service report's helper, so both reports
            // word the same filter the same way.
            Celulas.Add(new InformacaoPlanilha(Linha, Col, ExcelStyle.HeaderTitleTable, $"Interesse: {AtendimentoAoClienteReport.Interesse(Filtros.Interesse)}", true, Merge));
            // Leaves the cursor at row 7, where the column headers start.
            Linha++;
        }

        /// <summary>
        /// Writes the synthetic column headers in three rows, 7 to 9 after Cabecalho. Row 7 holds
        /// the group titles, row 8 the metric titles, and row 9 the Com/Sem split under each
        /// "Faturado" title. The cursor is left at row 10 for the data. The column numbers here
        /// must match the ones SinteticoLinhas writes to.
        /// </summary>
        private void SinteticoCabecalhoColunas(ref List<InformacaoPlanilha> Celulas)
        {
            // The group titles span five columns each: 4–8, 9–13, 14–18 and 19–23. Column 24 has
            // no group title. The blank header-styled cells fill the other columns of each range.
            ExcelMergeCellClass Merge = new ExcelMergeCellClass { FirstRow = Linha, LastRow = Linha, FirstCol = 4, LastCol = 8 };
            //Espaçamento
            Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.HeaderColumn));
            //Cabeçalho de Recepção
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, $"Recepção", true, Merge));
            // The same merge object moves on to the next five-column group after each title is
            // added.
            Merge.FirstCol = 9; Merge.LastCol = 13;
            //Espaçamento
            Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.HeaderColumn));
            //Cabeçalho de Prospecção
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, $"Prospecção", true, Merge));
            Merge.FirstCol = 14; Merge.LastCol = 18;
            //Espaçamento
            Celulas.Add(new InformacaoPlanilha(Linha, 15, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, 16, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.HeaderColumn));
            //Cabeçalho de Total
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, $"Total", true, Merge));
            Merge.FirstCol = 19; Merge.LastCol = 23;
            //Espaçamento
            Celulas.Add(new InformacaoPlanilha(Linha, 20, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, 21, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, 22, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, 23, ExcelStyle.HeaderColumn));
            //Cabeçalho de Recusa
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, $"Motivo Test-Drive Não Informado", true, Merge));
            // Moves to row 8. Each metric title below spans rows 8 and 9, so a blank header cell
            // goes in row 9 under it and then the title goes in row 8.
            Linha++;

            //COLUNAS 1
            Merge.FirstRow = Linha; Merge.LastRow = Linha + 1; Merge.FirstCol = 4; Merge.LastCol = 4;
            //Espaçamento
            Celulas.Add(new InformacaoPlanilha(Linha + 1, Merge.FirstCol, ExcelStyle.HeaderColumn));
            //Colunas da estatistica de Recepção
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, "Fichas", true, Merge));
            // Inside each group, the first three columns (Fichas, Passagem, Realizado) span two
            // rows. The last two columns are left for the "Faturado" title and its Com/Sem split.
            Merge.FirstCol = 5; Merge.LastCol = 5;
            Celulas.Add(new InformacaoPlanilha(Linha + 1, Merge.FirstCol, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, $"Passagem", true, Merge));
            Merge.FirstCol = 6; Merge.LastCol = 6;
            Celulas.Add(new InformacaoPlanilha(Linha + 1, Merge.FirstCol, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, $"Realizado", true, Merge));
            //Colunas da estatistica de Prospecção
            Merge.FirstCol = 9; Merge.LastCol = 9;
            Celulas.Add(new InformacaoPlanilha(Linha + 1, Merge.FirstCol, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, "Fichas", true, Merge));
            Merge.FirstCol = 10; Merge.LastCol = 10;
            Celulas.Add(new InformacaoPlanilha(Linha + 1, Merge.FirstCol, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, $"Passagem", true, Merge));
            Merge.FirstCol = 11; Merge.LastCol = 11;
            Celulas.Add(new InformacaoPlanilha(Linha + 1, Merge.FirstCol, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, $"Realizado", true, Merge));
            //Colunas da estatistica de Total
            Merge.FirstCol = 14; Merge.LastCol = 14;
            Celulas.Add(new InformacaoPlanilha(Linha + 1, Merge.FirstCol, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, "Fichas", true, Merge));
            Merge.FirstCol = 15; Merge.LastCol = 15;
            Celulas.Add(new InformacaoPlanilha(Linha + 1, Merge.FirstCol, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, $"Passagem", true, Merge));
            Merge.FirstCol = 16; Merge.LastCol = 16;
            Celulas.Add(new InformacaoPlanilha(Linha + 1, Merge.FirstCol, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, $"Realizado", true, Merge));
            //Colunas dos motivos de recusa
            Merge.FirstCol = 19; Merge.LastCol = 19;
            Celulas.Add(new InformacaoPlanilha(Linha + 1, Merge.FirstCol, ExcelStyle.HeaderColumn));
            // The refusal titles carry a line break so the narrow columns show two short lines.
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, $"Veíc." + Environment.NewLine + "Indisp.", true, Merge));
            Merge.FirstCol = 20; Merge.LastCol = 20;
            Celulas.Add(new InformacaoPlanilha(Linha + 1, Merge.FirstCol, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, $"Conhece" + Environment.NewLine + "Veíc.", true, Merge));
            Merge.FirstCol = 21; Merge.LastCol = 21;
            Celulas.Add(new InformacaoPlanilha(Linha + 1, Merge.FirstCol, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, $"Possui" + Environment.NewLine + "Veíc.", true, Merge));
            Merge.FirstCol = 22; Merge.LastCol = 22;
            Celulas.Add(new InformacaoPlanilha(Linha + 1, Merge.FirstCol, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, $"Recusa" + Environment.NewLine + "Cliente", true, Merge));
            Merge.FirstCol = 23; Merge.LastCol = 23;
            Celulas.Add(new InformacaoPlanilha(Linha + 1, Merge.FirstCol, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, $"Total", true, Merge));
            //Colunas para o motivo Não Informado
            Merge.FirstCol = 24; Merge.LastCol = 24;
            Celulas.Add(new InformacaoPlanilha(Linha + 1, Merge.FirstCol, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, $"Não Informado", true, Merge));

            //COLUNAS 2
            Merge.LastRow = Linha; Merge.FirstCol = 7; Merge.LastCol = 8;
            // Resets the merge to a single row (row 8) and joins the two "Faturado" columns of
            // each group: 7–8, 12–13 and 17–18. The blank cell at the right column gives the
            // merged range the header style.
            Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, "Faturado", true, Merge));
            Merge.FirstCol = 12; Merge.LastCol = 13;
            Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, "Faturado", true, Merge));
            Merge.FirstCol = 17; Merge.LastCol = 18;
            Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.HeaderColumn));
            Celulas.Add(new InformacaoPlanilha(Linha, Merge.FirstCol, ExcelStyle.HeaderColumn, "Faturado", true, Merge));

            //COLUNAS 3
            Linha++;
            // Row 9 splits each "Faturado" pair into Com and Sem. The other columns in this row
            // are already covered by the two-row merges above.
            Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.HeaderColumn, $"Com"));
            Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.HeaderColumn, $"Sem"));
            Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.HeaderColumn, $"Com"));
            Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.HeaderColumn, $"Sem"));
            Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.HeaderColumn, $"Com"));
            Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.HeaderColumn, $"Sem"));
            // Leaves the cursor at row 10, the first data row.
            Linha++;
        }

        /// <summary>
        /// Writes one row for each level-1 entry, then its level-2 entries, then each level-2
        /// entry's level-3 items, in depth-first order. For example, one level-1 entry with two
        /// level-2 entries of three items each takes 1 + 2 + 6 = 9 rows, rows 10 to 18, and leaves
        /// the cursor at 19.
        /// </summary>
        private void SinteticoLinhas(ref List<InformacaoPlanilha> Celulas, List<TestDriveResult> Linhas)
        {
            foreach (var Linha1 in Linhas)
            {
                // The nesting shows as indentation. Level 1 puts its description in column 1,
                // level 2 in column 2 and level 3 in column 3. Here columns 2 and 3 get blank
                // styled cells.
                Celulas.Add(new InformacaoPlanilha(Linha, 1, ExcelStyle.HeaderDetail, Linha1.Nivel1.DesNivel));
                Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.HeaderDetail));
                Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.HeaderDetail));
                // Columns 4 to 24 hold the counts in the order of the headers: reception (4–8),
                // prospecting (9–13), total (14–18), reasons not to test drive with their total
                // (19–23), and "Não Informado" (24).
                Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdFichasRecepcao));
                Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdRecepcaoPassagem));
                Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdRecepcaoRealizado));
                Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdRecepcaoFaturadoCom));
                Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdRecepcaoFaturadoSem));
                Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdFichasProspeccao));
                Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdProspeccaoPassagem));
                Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdProspeccaoRealizado));
                Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdProspeccaoFaturadoCom));
                Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdProspeccaoFaturadoSem));
                Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdFichas));
                Celulas.Add(new InformacaoPlanilha(Linha, 15, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdPassagem));
                Celulas.Add(new InformacaoPlanilha(Linha, 16, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdRealizado));
                Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdFaturadoCom));
                Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdFaturadoSem));
                Celulas.Add(new InformacaoPlanilha(Linha, 19, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdVeiInd));
                Celulas.Add(new InformacaoPlanilha(Linha, 20, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdConVei));
                Celulas.Add(new InformacaoPlanilha(Linha, 21, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdPosVei));
                Celulas.Add(new InformacaoPlanilha(Linha, 22, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdRecCli));
                Celulas.Add(new InformacaoPlanilha(Linha, 23, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdRecusaTestDrive));
                Celulas.Add(new InformacaoPlanilha(Linha, 24, ExcelStyle.HeaderDetail, Linha1.Nivel1.QtdNaoInformado));
                Linha++;

                // SubNiveis must not be null; an empty list is allowed. A null list would make the
                // foreach throw, because the null-forgiving operator does not check at runtime.
                foreach (var Linha2 in Linha1.SubNiveis!)
                {
                    // Level 2 leaves column 1 empty, writes its description in column 2 and a
                    // blank styled cell in column 3.
                    Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.HeaderDetail, Linha2.Nivel2.DesNivel));
                    Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.HeaderDetail));
                    Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdFichasRecepcao));
                    Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdRecepcaoPassagem));
                    Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdRecepcaoRealizado));
                    Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdRecepcaoFaturadoCom));
                    Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdRecepcaoFaturadoSem));
                    Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdFichasProspeccao));
                    Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdProspeccaoPassagem));
                    Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdProspeccaoRealizado));
                    Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdProspeccaoFaturadoCom));
                    Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdProspeccaoFaturadoSem));
                    Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdFichas));
                    Celulas.Add(new InformacaoPlanilha(Linha, 15, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdPassagem));
                    Celulas.Add(new InformacaoPlanilha(Linha, 16, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdRealizado));
                    Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdFaturadoCom));
                    Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdFaturadoSem));
                    Celulas.Add(new InformacaoPlanilha(Linha, 19, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdVeiInd));
                    Celulas.Add(new InformacaoPlanilha(Linha, 20, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdConVei));
                    Celulas.Add(new InformacaoPlanilha(Linha, 21, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdPosVei));
                    Celulas.Add(new InformacaoPlanilha(Linha, 22, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdRecCli));
                    Celulas.Add(new InformacaoPlanilha(Linha, 23, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdRecusaTestDrive));
                    Celulas.Add(new InformacaoPlanilha(Linha, 24, ExcelStyle.HeaderDetail, Linha2.Nivel2.QtdNaoInformado));
                    Linha++;

                    // Nivel3 must not be null; an empty list means the level-2 row has no detail
                    // rows below it.
                    foreach (var Linha3 in Linha2.Nivel3!)
                    {
                        // Level 3 leaves columns 1 and 2 empty and starts at its description in
                        // column 3, followed by the same 21 count columns.
                        Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.HeaderDetail, Linha3.DesNivel));
                        Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.HeaderDetail, Linha3.QtdFichasRecepcao));
                        Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.HeaderDetail, Linha3.QtdRecepcaoPassagem));
                        Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.HeaderDetail, Linha3.QtdRecepcaoRealizado));
                        Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.HeaderDetail, Linha3.QtdRecepcaoFaturadoCom));
                        Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.HeaderDetail, Linha3.QtdRecepcaoFaturadoSem));
                        Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.HeaderDetail, Linha3.QtdFichasProspeccao));
                        Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.HeaderDetail, Linha3.QtdProspeccaoPassagem));
                        Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.HeaderDetail, Linha3.QtdProspeccaoRealizado));
                        Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.HeaderDetail, Linha3.QtdProspeccaoFaturadoCom));
                        Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.HeaderDetail, Linha3.QtdProspeccaoFaturadoSem));
                        Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.HeaderDetail, Linha3.QtdFichas));
                        Celulas.Add(new InformacaoPlanilha(Linha, 15, ExcelStyle.HeaderDetail, Linha3.QtdPassagem));
                        Celulas.Add(new InformacaoPlanilha(Linha, 16, ExcelStyle.HeaderDetail, Linha3.QtdRealizado));
                        Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.HeaderDetail, Linha3.QtdFaturadoCom));
                        Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.HeaderDetail, Linha3.QtdFaturadoSem));
                        Celulas.Add(new InformacaoPlanilha(Linha, 19, ExcelStyle.HeaderDetail, Linha3.QtdVeiInd));
                        Celulas.Add(new InformacaoPlanilha(Linha, 20, ExcelStyle.HeaderDetail, Linha3.QtdConVei));
                        Celulas.Add(new InformacaoPlanilha(Linha, 21, ExcelStyle.HeaderDetail, Linha3.QtdPosVei));
                        Celulas.Add(new InformacaoPlanilha(Linha, 22, ExcelStyle.HeaderDetail, Linha3.QtdRecCli));
                        Celulas.Add(new InformacaoPlanilha(Linha, 23, ExcelStyle.HeaderDetail, Linha3.QtdRecusaTestDrive));
                        Celulas.Add(new InformacaoPlanilha(Linha, 24, ExcelStyle.HeaderDetail, Linha3.QtdNaoInformado));
                        Linha++;
                    }
                }
            }
        }

        /// <summary>
        /// Gera a Relatorio do test drive analitico em excel
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcelAnalitico(TestDriveDetalhesExcelRequest Filtros)
        {
            return new RetornaPlanilhaExcel
            {
                nomeArquivo = $"TestDrive_{DateTime.Now.ToString("ddMMyyyyHHmmss")}.xls",
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilhaAnalitica(Filtros), true)
            };
        }

        /// <summary>
        /// Gera a Relatorio do test drive analitico em excel
        /// </summary>
        private PlanilhaExcel GerarPlanilhaAnalitica(TestDriveDetalhesExcelRequest Filtros)
        {
            // Same rule as the synthetic sheet: with no body sent, the detail records are queried;
            // otherwise only the filters are validated.
            if (Filtros.CorpoRelatorio == null || Filtros.CorpoRelatorio.Count <= 0)
                Filtros.CorpoRelatorio = new DadosTestDriveModulo().ObterTestDriveDetalhes(Filtros);
            else
                DadosTestDriveModulo.DetalhesValidarFiltros(Filtros);

            List<InformacaoPlanilha> Celulas = new List<InformacaoPlanilha>();
            // 13 is the number of analytic columns, so the title lines merge across exactly those
            // columns.
            Cabecalho(ref Celulas, Filtros, 13);

            AnaliticoCabecalhoColunas(ref Celulas);

            // A null result leaves a sheet with only the title lines and the column headers.
            if (Filtros.CorpoRelatorio != null)
            {
                AnaliticoLinhas(ref Celulas, Filtros.CorpoRelatorio);
            }

            return new PlanilhaExcel(ExcelFileExtension.xls, new PlanilhaModel("Plan1", Celulas));
        }

        /// <summary>
        /// Writes one header row with the 13 column titles in row 7, right after the title block,
        /// and moves the cursor to row 8.
        /// </summary>
        void AnaliticoCabecalhoColunas(ref List<InformacaoPlanilha> Celulas)
        {
            Celulas.Add(new InformacaoPlanilha(Linha, 1, ExcelStyle.HeaderColumn, "Ficha"));
            Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.HeaderColumn, "Data Abertura"));
            Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.HeaderColumn, "Data 1ª Passagem"));
            Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.HeaderColumn, "Data Test Drive"));
            Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.HeaderColumn, "Data Faturamento"));
            Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.HeaderColumn, "Tipo Contato"));
            Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.HeaderColumn, "Família"));
            Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.HeaderColumn, "Modelo"));
            Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.HeaderColumn, "Cliente"));
            Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.HeaderColumn, "Vendedor"));
            Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.HeaderColumn, "Motivo"));
            Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.HeaderColumn, "Situação Atual"));
            Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.HeaderColumn, "Interesse"));
            Linha++;
        }

        /// <summary>
        /// Writes one row per detail record from row 8 on, one cell per column in the same order as
        /// the analytic headers. An empty list adds no rows.
        /// </summary>
        void AnaliticoLinhas(ref List<InformacaoPlanilha> Celulas, List<TestDriveDetalhesResult> Linhas)
        {
            foreach (var Linha1 in Linhas)
            {
                Celulas.Add(new InformacaoPlanilha(Linha, 1, ExcelStyle.HeaderDetail, Linha1.Ficha, true));
                // The four date columns get a "dd/MM/yyyy" format, so they show the day with no
                // time part.
                Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.HeaderDetail, Linha1.DtaAbertura, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.HeaderDetail, Linha1.Dta1Passagem, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.HeaderDetail, Linha1.DtaTestDrive, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.HeaderDetail, Linha1.DtaFatura, "dd/MM/yyyy"));
                // The text columns from contact type to interest are passed with the false flag,
                // while the record number in column 1 gets true.
                Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.HeaderDetail, Linha1.TipoContato, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.HeaderDetail, Linha1.DesFamilia, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.HeaderDetail, Linha1.DesModelo, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.HeaderDetail, Linha1.ClienteNome, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.HeaderDetail, Linha1.VendedorNome, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.HeaderDetail, Linha1.DesMotivo, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.HeaderDetail, Linha1.SituacaoAtual, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.HeaderDetail, Linha1.Interesse, false));
                Linha++;
            }
        }

        #endregion
    }
}
