/*
 * Builds the BuscaResgate report as an Excel file in two layouts: a summary nested in up to three
 * levels, and a detail list with one row per record. Each public method names the file from the
 * current time and passes a PlanilhaExcel to CarregaPlanilhaExcel, which produces the file
 * contents. The private builder loads the report body through DadosBuscaResgateModulo when the
 * request carries none. It then appends cells to one list in a fixed order: the shared header,
 * then the column titles, then the data rows. The Linha property is the row cursor these steps
 * share: Cabecalho resets it to 1, and each later step writes at its current value and advances
 * it, so the steps must run in that order.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Excel;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    public class BuscaResgateReport
    {
        /// <summary>
        /// Row number for the next cells written. Cabecalho leaves it at 7; the summary titles
        /// leave it at 9 and the detail titles at 8; each data row then adds one.
        /// </summary>
        private int Linha { get; set; }

        /// <summary>
        /// Builds the summary file. Its name is the fixed prefix, then the current local time as
        /// ddMMyyyyHHmmss with no separators, then .xls. That extension matches the xls format
        /// chosen in GerarPlanilhaSintetica.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcelSintetico(BuscaResgateExcelRequest Filtros)
        {
            return new RetornaPlanilhaExcel
            {
                nomeArquivo = "BuscaResgate_" + DateTime.Now.ToString("ddMMyyyyHHmmss") + ".xls",
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilhaSintetica(Filtros), true)
            };
        }

        /// <summary>
        /// Changes the request it is given: when CorpoRelatorio is null or holds no rows, it is
        /// replaced by the result of ObterBuscaResgate called with the same filters. A non-empty
        /// body from the caller is kept as it is, and ValidarFiltros is called only in that path.
        /// </summary>
        private PlanilhaExcel GerarPlanilhaSintetica(BuscaResgateExcelRequest Filtros)
        {
            if (Filtros.CorpoRelatorio == null || Filtros.CorpoRelatorio.Count <= 0)
                Filtros.CorpoRelatorio = new DadosBuscaResgateModulo().ObterBuscaResgate(Filtros);
            else
                DadosBuscaResgateModulo.ValidarFiltros(Filtros);

            List<InformacaoPlanilha> Celulas = new List<InformacaoPlanilha>();
            // 19 is the last summary column, so the merged header lines span columns 1 to 19, the
            // full width of the table.
            Cabecalho(ref Celulas, Filtros, 19);
            SinteticoCabecalhoColunas(ref Celulas);
            // The header and the column titles are written even when the body is null, which gives
            // a sheet with titles and no data rows.
            if (Filtros.CorpoRelatorio != null)
                SinteticoLinhas(ref Celulas, Filtros.CorpoRelatorio);

            // The xls format given here must agree with the .xls extension used in the file name
            // by GeraPlanilhaExcelSintetico.
            return new PlanilhaExcel(ExcelFileExtension.xls, new PlanilhaModel("Plan1", Celulas));
        }

        /// <summary>
        /// Writes six merged, full-width lines on rows 1 to 6 and leaves Linha at 7 for the
        /// caller's column titles. LastCol sets how wide the merges are, so the header matches the
        /// table below it. Filtros is typed as BuscaResgateRequest, and both Excel requests are
        /// passed in here.
        /// </summary>
        private void Cabecalho(ref List<InformacaoPlanilha> Celulas, BuscaResgateRequest Filtros, int LastCol)
        {
            // Filiais is the separator placed before each branch entry: empty before the first
            // entry, then ", " before each one after it.
            string FilialDesc; string Filiais = ""; int FirstCol; ExcelMergeCellClass MergeCell;

            #region Descrição das filiais

            // EmpresaRevenda holds one or more comma-separated entries, each read as two
            // dot-separated integers that are passed to BuscaGerRevenda along with NOME_FANTASIA.
            // For example, "1.2,1.5" gives "Filiais: 1.2 - X, 1.5 - Y", where X and Y are the
            // names the lookup returns.
            if (Filtros.EmpresaRevenda.Contains(","))
            {
                FilialDesc = "Filiais: ";

                foreach (string item in Filtros.EmpresaRevenda.Split(","))
                {
                    string[] EmpRev = item.Split(".");

                    FilialDesc = FilialDesc + Filiais + item + " - " +
                        GerRevendaModulo.BuscaGerRevenda(EmpRev[0].ToInt(), EmpRev[1].ToInt(), "NOME_FANTASIA");

                    // Set after the first entry is written, so no separator appears before the
                    // first entry or after the last one.
                    Filiais = ", ";
                }
            }
            else
            {
                // A single entry uses the singular label, and since Filiais is still empty, "1.2"
                // gives "Filial: 1.2 - X".
                FilialDesc = "Filial: ";
                string[] EmpRev = Filtros.EmpresaRevenda.Split(".");

                FilialDesc = FilialDesc + Filiais + Filtros.EmpresaRevenda + " - " +
                    GerRevendaModulo.BuscaGerRevenda(EmpRev[0].ToInt(), EmpRev[1].ToInt(), "NOME_FANTASIA");
            }

            #endregion

            // Resets the row cursor, so each generation starts at row 1 even if this instance has
            // built a report before.
            Linha = 1; FirstCol = 1;

            // One merge object spans columns FirstCol to LastCol; before each later line, only its
            // row bounds are moved to the new Linha.
            MergeCell = new() { FirstRow = Linha, LastRow = Linha, FirstCol = FirstCol, LastCol = LastCol };

            Celulas.Add(new InformacaoPlanilha(Linha, FirstCol, ExcelStyle.Cabecalho1,
                "RELATÓRIO DE BUSCA E RESGATE", true, MergeCell));

            Linha++;
            MergeCell.FirstRow = Linha; MergeCell.LastRow = Linha;

            Celulas.Add(new InformacaoPlanilha(Linha, FirstCol, ExcelStyle.CabecalhoCelulaEsquerda, FilialDesc, true, MergeCell));
            Linha++;
            MergeCell.FirstRow = Linha; MergeCell.LastRow = Linha;

            // A missing DataIni or DataFim becomes DateTime's default value through
            // GetValueOrDefault, so it prints as the minimum date instead of failing. The text
            // after the dash comes from DadosBuscaResgateModulo.Ocorrencia for the chosen
            // occurrence filter.
            Celulas.Add(new InformacaoPlanilha(Linha, FirstCol, ExcelStyle.CabecalhoCelulaEsquerda,
                $"Período: {Filtros.DataIni.GetValueOrDefault().ToString("dd/MM/yyyy")} até {Filtros.DataFim.GetValueOrDefault().ToString("dd/MM/yyyy")}" +
                $" - {DadosBuscaResgateModulo.Ocorrencia(Filtros.Ocorrencia)}", true, MergeCell));
            Linha++;
            MergeCell.FirstRow = Linha; MergeCell.LastRow = Linha;

            // A Familia of zero or less prints TODAS; a positive value is looked up by company
            // through VeiFamiliaModulo.
            Celulas.Add(new InformacaoPlanilha(Linha, FirstCol, ExcelStyle.CabecalhoCelulaEsquerda,
                "Família: " + (Filtros.Familia > 0 ? new Veiculo.Modulo.VeiFamiliaModulo().ObterDescricao(Filtros.Empresa, Filtros.Familia) : "TODAS"),
                true, MergeCell));
            Linha++;
            MergeCell.FirstRow = Linha; MergeCell.LastRow = Linha;

            // The time shown here is read from the clock again, in a separate call from the one
            // used for the file name.
            Celulas.Add(new InformacaoPlanilha(Linha, FirstCol, ExcelStyle.CabecalhoCelulaEsquerda, "Gerado por: " +
                Geral.Compartilhado.Modulo.GerUsuario.BuscaNome(Filtros.Usuario) + " - " + DateTime.Now.ToString("dd/MM/yyyy HH:mm"), true, MergeCell));
            Linha++;
            MergeCell.FirstRow = Linha; MergeCell.LastRow = Linha;

            // The interest text reuses AtendimentoAoClienteReport.Interesse; after the increment
            // below, Linha is 7.
            Celulas.Add(new InformacaoPlanilha(Linha, FirstCol, ExcelStyle.CabecalhoCelulaEsquerda,
                "Interesse: " + AtendimentoAoClienteReport.Interesse(Filtros.Interesse), true, MergeCell));
            Linha++;
        }

        /// <summary>
        /// Writes two title rows. On the first (row 7 after Cabecalho), one label is merged over
        /// columns 11 to 19 to group those columns. On the second (row 8), each data column from 4
        /// to 19 gets its short title. Columns 1 to 3 get no title, because the data rows use them
        /// for the descriptions of the three levels.
        /// </summary>
        private void SinteticoCabecalhoColunas(ref List<InformacaoPlanilha> Celulas)
        {
            // Spans columns 11 to 19 on the current row only; the label goes in column 11, the
            // first cell of the merge.
            ExcelMergeCellClass MergeCell = new() { FirstRow = Linha, LastRow = Linha, FirstCol = 11, LastCol = 19 };

            // Columns 12 to 19 get empty cells in the Coluna style, so every cell under the merged
            // label carries the title style.
            Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.Coluna));
            Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.Coluna));
            Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.Coluna));
            Celulas.Add(new InformacaoPlanilha(Linha, 15, ExcelStyle.Coluna));
            Celulas.Add(new InformacaoPlanilha(Linha, 16, ExcelStyle.Coluna));
            Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.Coluna));
            Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.Coluna));
            Celulas.Add(new InformacaoPlanilha(Linha, 19, ExcelStyle.Coluna));

            Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.Coluna, "Faltando para Fechar Negócio", true, MergeCell));
            Linha++;
            // The titles in columns 4 to 19 must stay in the same order as the counters in
            // SinteticoLinhas. Columns 4 to 10 take the QtdFichas counters, and 11 to 19 take the
            // counters grouped under the merged label.
            Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.Coluna, "Fichas"));
            Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.Coluna, "Agend."));
            Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.Coluna, "Pesq."));
            Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.Coluna, "Resg."));
            Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.Coluna, "Reag."));
            Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.Coluna, "VP"));
            Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.Coluna, "Fat."));
            Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.Coluna, "Aval. Proposta"));
            Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.Coluna, "Avaliação Usado"));
            Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.Coluna, "Preço Novo"));
            Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.Coluna, "Cond. Pgto."));
            Celulas.Add(new InformacaoPlanilha(Linha, 15, ExcelStyle.Coluna, "Disp. Produto"));
            Celulas.Add(new InformacaoPlanilha(Linha, 16, ExcelStyle.Coluna, "Lib. Financ."));
            Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.Coluna, "Novo Modelo"));
            Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.Coluna, "Outros"));
            Celulas.Add(new InformacaoPlanilha(Linha, 19, ExcelStyle.Coluna, "Coment."));
            Linha++;
        }

        /// <summary>
        /// Writes the body as an outline. Each top-level entry takes one row with its description
        /// in column 1, directly followed by its SubNiveis rows (description in column 2). Each
        /// sub-level row is directly followed by its Nivel3 rows (description in column 3). For
        /// example, one entry with two sub-levels holding 3 and 0 items uses 1 + 1 + 3 + 1 = 6
        /// rows. Every row carries the same sixteen counters in columns 4 to 19.
        /// </summary>
        private void SinteticoLinhas(ref List<InformacaoPlanilha> Celulas,
            List<DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateResult> Linhas)
        {
            foreach (DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateResult linha in Linhas)
            {
                Celulas.Add(new InformacaoPlanilha(Linha, 1, ExcelStyle.Texto, linha.Nivel1.DesNivel, true));
                // Columns 2 and 3 get empty Texto cells, so the top-level row is styled across the
                // whole description area.
                Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.Texto));
                Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.Texto));
                // The counters are read through an explicit cast to BuscaResgateItemResult, so
                // Nivel1 must be of that type or the cast throws InvalidCastException; the same
                // holds for Nivel2 and the Nivel3 items below.
                Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)linha.Nivel1).QtdFichasAbertas, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)linha.Nivel1).QtdFichasAgendadas, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)linha.Nivel1).QtdFichasPesquisadas, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)linha.Nivel1).QtdFichasResgatadas, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)linha.Nivel1).QtdFichasReagendadas, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)linha.Nivel1).QtdFichasVendaPerdida, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)linha.Nivel1).QtdFichasFaturadas, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)linha.Nivel1).QtdAvaliandoAProposta, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)linha.Nivel1).QtdMelhorarAvaliacaoUsado, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)linha.Nivel1).QtdMelhorarPrecoNovo, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)linha.Nivel1).QtdMelhorarCondPagamento, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 15, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)linha.Nivel1).QtdDisponibilidadeProduto, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 16, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)linha.Nivel1).QtdAguardandoLibFinanceira, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)linha.Nivel1).QtdAguardandoNovoModelo, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)linha.Nivel1).QtdOutros, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 19, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)linha.Nivel1).QtdComentario, true));
                // Advances before the children are written, so the first sub-level lands on the
                // row just below its parent.
                Linha++;

                // Sub-level rows leave column 1 unset and give column 3 an empty styled cell, so
                // the description stands one column further in.
                foreach (DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateSubNiveisResult subLinha in linha.SubNiveis)
                {
                    Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.Texto, subLinha.Nivel2.DesNivel, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.Texto));
                    Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha.Nivel2).QtdFichasAbertas, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha.Nivel2).QtdFichasAgendadas, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha.Nivel2).QtdFichasPesquisadas, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha.Nivel2).QtdFichasResgatadas, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha.Nivel2).QtdFichasReagendadas, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha.Nivel2).QtdFichasVendaPerdida, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha.Nivel2).QtdFichasFaturadas, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha.Nivel2).QtdAvaliandoAProposta, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha.Nivel2).QtdMelhorarAvaliacaoUsado, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha.Nivel2).QtdMelhorarPrecoNovo, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha.Nivel2).QtdMelhorarCondPagamento, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 15, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha.Nivel2).QtdDisponibilidadeProduto, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 16, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha.Nivel2).QtdAguardandoLibFinanceira, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha.Nivel2).QtdAguardandoNovoModelo, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha.Nivel2).QtdOutros, true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 19, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha.Nivel2).QtdComentario, true));
                    // Advances before the level-3 items, so they follow their own sub-level and
                    // come before the next sub-level.
                    Linha++;
                    // Level-3 rows write only columns 3 to 19; columns 1 and 2 are left without
                    // cells.
                    foreach (DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateNivelResult subLinha3 in subLinha.Nivel3)
                    {
                        Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.Texto, subLinha3.DesNivel, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha3).QtdFichasAbertas, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha3).QtdFichasAgendadas, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha3).QtdFichasPesquisadas, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha3).QtdFichasResgatadas, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha3).QtdFichasReagendadas, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha3).QtdFichasVendaPerdida, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha3).QtdFichasFaturadas, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha3).QtdAvaliandoAProposta, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha3).QtdMelhorarAvaliacaoUsado, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha3).QtdMelhorarPrecoNovo, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha3).QtdMelhorarCondPagamento, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 15, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha3).QtdDisponibilidadeProduto, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 16, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha3).QtdAguardandoLibFinanceira, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha3).QtdAguardandoNovoModelo, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha3).QtdOutros, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 19, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateItemResult)subLinha3).QtdComentario, true));
                        // After all the loops, Linha points one row past the last data row.
                        Linha++;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the detail file with the same name pattern and the same output call as the
        /// summary, but through GerarPlanilhaAnalitica.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcelAnalitico(BuscaResgateDetalhesExcelRequest Filtros)
        {
            return new RetornaPlanilhaExcel
            {
                nomeArquivo = "BuscaResgate_" + DateTime.Now.ToString("ddMMyyyyHHmmss") + ".xls",
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilhaAnalitica(Filtros), true)
            };
        }

        /// <summary>
        /// Follows the summary path: an empty or null CorpoRelatorio is replaced by
        /// ObterBuscaResgateDetalhes, and otherwise only DetalhesValidarFiltros runs on the
        /// caller's rows.
        /// </summary>
        private PlanilhaExcel GerarPlanilhaAnalitica(BuscaResgateDetalhesExcelRequest Filtros)
        {
            if (Filtros.CorpoRelatorio == null || Filtros.CorpoRelatorio.Count <= 0)
                Filtros.CorpoRelatorio = new DadosBuscaResgateModulo().ObterBuscaResgateDetalhes(Filtros);
            else
                DadosBuscaResgateModulo.DetalhesValidarFiltros(Filtros);

            List<InformacaoPlanilha> Celulas = new List<InformacaoPlanilha>();
            // 14 is the last detail column, so the header merges span columns 1 to 14.
            Cabecalho(ref Celulas, Filtros, 14);
            AnaliticoCabecalhoColunas(ref Celulas);
            if (Filtros.CorpoRelatorio != null)
                AnaliticoLinhas(ref Celulas, Filtros.CorpoRelatorio);

            return new PlanilhaExcel(ExcelFileExtension.xls, new PlanilhaModel("Plan1", Celulas));
        }

        /// <summary>
        /// A single title row (row 7 after Cabecalho) for columns 1 to 14. The order must match the
        /// cells AnaliticoLinhas writes, and data starts on row 8.
        /// </summary>
        private void AnaliticoCabecalhoColunas(ref List<InformacaoPlanilha> Celulas)
        {
            Celulas.Add(new InformacaoPlanilha(Linha, 1, ExcelStyle.Coluna, "Ficha"));
            Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.Coluna, "Data Abertura"));
            Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.Coluna, "Data Agendamento"));
            Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.Coluna, "Data Pesquisa"));
            Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.Coluna, "Data Reagend."));
            Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.Coluna, "Data V. Perdida"));
            Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.Coluna, "Data Fatur."));
            Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.Coluna, "Família"));
            Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.Coluna, "Modelo"));
            Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.Coluna, "Cliente"));
            Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.Coluna, "Vendedor"));
            Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.Coluna, "Outros"));
            Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.Coluna, "Comentário"));
            Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.Coluna, "Interesse"));
            Linha++;
        }

        private void AnaliticoLinhas(ref List<InformacaoPlanilha> Celulas,
            List<DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateDetalhesResult> Linhas)
        {
            // One row per record, with no nesting. Most fields are read through a cast to
            // BuscaResgateDetalhesItemResult. Outros and Comentario are read directly from the
            // result and passed with false as the last argument.
            foreach (DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateDetalhesResult linha in Linhas)
            {
                Celulas.Add(new InformacaoPlanilha(Linha, 1, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateDetalhesItemResult)linha).Ficha, true));
                // The six date columns, 2 to 7, each pass dd/MM/yyyy as the format for their
                // value.
                Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateDetalhesItemResult)linha).DtaAbertura, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateDetalhesItemResult)linha).DtaAgendamento, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateDetalhesItemResult)linha).DtaPesquisa, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateDetalhesItemResult)linha).DtaReagendamento, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateDetalhesItemResult)linha).DtaVendaPerdida, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateDetalhesItemResult)linha).DtaFatura, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateDetalhesItemResult)linha).DesFamilia));
                Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateDetalhesItemResult)linha).DesModelo));
                Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateDetalhesItemResult)linha).ClienteNome));
                Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateDetalhesItemResult)linha).VendedorNome));
                // Unlike the other text columns, these two pass an explicit false as the last
                // argument.
                Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.Texto, linha.Outros, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.Texto, linha.Comentario, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.Texto, ((DTO.Results.Fabrica.Selrozo.Relatorios.BuscaResgateDetalhesItemResult)linha).Interesse));
                // Each record advances the cursor by exactly one row, so a body of n records fills
                // rows 8 to 7 + n.
                Linha++;
            }
        }
    }
}
