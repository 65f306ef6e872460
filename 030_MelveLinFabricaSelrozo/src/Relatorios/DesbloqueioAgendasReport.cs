/*
 * Builds an .xls spreadsheet that lists unblocked agendas, grouped by consultant and then by date.
 * The public entry point, GeraPlanilhaExcelSintetico, wraps the generated file together with a
 * timestamped file name. The report body comes from the request when the request already carries
 * one; otherwise the module loads it. Cabecalho writes the title block and SinteticoLinhas writes
 * the body. Both methods advance the shared Linha row cursor, so Cabecalho must run first: it is
 * the method that resets Linha to 1.
 */
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.Utils.Excel;
using System;
using System.Collections.Generic;
using MelveLin.Utils.CNPComponentes;
using Util = MelveLin.Utils.CNPComponentes.StringExtensionMethods;
using MelveLin.Geral.Compartilhado.Modulo;
using GeralModulos = MelveLin.Geral.Modulos;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    public class DesbloqueioAgendasReport
    {

        /// <summary>
        /// A single module instance per report object is used for two jobs: loading the report body
        /// and validating filters on a body the caller supplied.
        /// </summary>
        private readonly DesbloqueioAgendasModulo desbloqueioAgendasModulo = new DesbloqueioAgendasModulo();

        /// <summary>
        /// Row cursor shared across the helper methods, starting at 1. Cabecalho sets it and
        /// SinteticoLinhas continues from wherever Cabecalho left it.
        /// </summary>
        private int Linha { get; set; }

        public RetornaPlanilhaExcel GeraPlanilhaExcelSintetico(DesbloqueioAgendasExcelRequest Request)
        {
            // The file name's timestamp runs from day to second, so two reports generated within
            // the same second get the same name.
            return new RetornaPlanilhaExcel()
            {
                nomeArquivo = $"DesbloqueioAgendas_{DateTime.Now.ToString("ddMMyyyyHHmmss")}.xls",
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilhaSintetica(Request), true)
            };
        }

        private PlanilhaExcel GerarPlanilhaSintetica(DesbloqueioAgendasExcelRequest Request)
        {
            // A null or empty CorpoRelatorio is replaced by data the module loads. A non-empty
            // body is kept as supplied, and only the filters are validated.
            if (Request.CorpoRelatorio == null || Request.CorpoRelatorio.Count <= 0)
                Request.CorpoRelatorio = desbloqueioAgendasModulo.ObterDesbloqueioAgendas(Request);
            else
                desbloqueioAgendasModulo.ValidarFiltros(Request);

            List<InformacaoPlanilha> Celulas = new List<InformacaoPlanilha>();
            // The 9 matches the body's layout, which uses columns 1 to 9, so the title lines span
            // the full table width.
            Cabecalho(ref Celulas, Request, 9);

            // Checked again because the module's result may be null. In that case the sheet holds
            // only the title block.
            if (Request.CorpoRelatorio != null)
                SinteticoLinhas(ref Celulas, Request.CorpoRelatorio);

            return new PlanilhaExcel(
                FileExtension: ExcelFileExtension.xls,
                new PlanilhaModel(
                    NomeAba: "Plan1",
                    Celulas: Celulas
                )
            );
        }

        private void Cabecalho(ref List<InformacaoPlanilha> Celulas, DesbloqueioAgendasRequest Request, int LastCol)
        {
            string Texto;
            string Aux = "";
            // Example: EmpresaRevenda "1.2,3.4" gives "Filiais: 1.2 - <name>, 3.4 - <name>". Aux
            // adds the ", " separator only from the second entry onward.
            if (Request.EmpresaRevenda.Contains(',' /* U+002C ',' */))
            {
                Texto = "Filiais: ";
                foreach (string EmpRev in Request.EmpresaRevenda.Split(',' /* U+002C ',' */))
                {
                    // Each entry needs the two-part "x.y" form. An entry without a '.' has no
                    // Temp[1] and throws IndexOutOfRangeException.
                    string[] Temp = EmpRev.Split('.' /* U+002E '.' */);
                    Texto += Aux + EmpRev + " - " + GeralModulos.GerRevendaModulo.BuscaGerRevenda(Temp[0].ToInt(), Temp[1].ToInt(), "NOME_FANTASIA");
                    Aux = ", ";
                }
            }
            else
            {
                Texto = "Filial: ";
                string[] Temp = Request.EmpresaRevenda.Split('.' /* U+002E '.' */);
                Texto += Aux + Request.EmpresaRevenda + " - " + GeralModulos.GerRevendaModulo.BuscaGerRevenda(Temp[0].ToInt(), Temp[1].ToInt(), "NOME_FANTASIA");
            }

            // Title block layout: row 1 is the title, row 2 the branches, row 3 the period, and
            // row 4 "generated by". Each row is merged across columns 1 to LastCol.
            Linha = 1;

            int Coluna = 1;

            ExcelMergeCellClass Merge = new ExcelMergeCellClass()
            {
                FirstRow = Linha,
                LastRow = Linha,
                FirstCol = Coluna,
                LastCol = LastCol
            };
            Celulas.Add(new InformacaoPlanilha(Linha, Coluna, ExcelStyle.cabecalhoTitulo, "RELATÓRIO DE DESBLOQUEIO DE AGENDAS", true, Merge));

            Linha += 1;
            Merge.FirstRow = Linha;
            Merge.LastRow = Linha;
            Celulas.Add(new InformacaoPlanilha(Linha, Coluna, ExcelStyle.dadosTextoCentralizadoBold, Texto, true, Merge));

            Linha += 1;
            Merge.FirstRow = Linha;
            Merge.LastRow = Linha;
            // A null DataIni or DataFim prints as DateTime.MinValue. In the format, "/" is the
            // current culture's date separator.
            Celulas.Add(new InformacaoPlanilha(Linha, Coluna, ExcelStyle.dadosTextoCentralizadoBold, $"Período: {Request.DataIni.GetValueOrDefault().ToString("dd/MM/yyyy")} até {Request.DataFim.GetValueOrDefault().ToString("dd/MM/yyyy")} ", true, Merge));

            Linha += 1;
            Merge.FirstRow = Linha;
            Merge.LastRow = Linha;
            Celulas.Add(new InformacaoPlanilha(Linha, Coluna, ExcelStyle.dadosTextoCentralizadoBold, "Gerado por: " + GerUsuario.BuscaNome(Request.Usuario) + " - " + DateTime.Now.ToString("dd/MM/yyyy HH:mm"), true, Merge));

            // Leaves Linha at 5, the first row after the title block.
            Linha += 1;
        }

        private void SinteticoLinhas(ref List<InformacaoPlanilha> Celulas, List<DTO.Results.Fabrica.Selrozo.Relatorios.DesbloqueioAgendasResult> Consultores)
        {
            // Skips row 5 as a blank spacer, so the first consultant row is row 6.
            ++Linha;

            foreach (var Consultor in Consultores)
            {
                // Each consultant gets a new merge spanning columns 1 to 9. Inside the date loop,
                // this same instance is reassigned to narrower ranges.
                var Merge = new ExcelMergeCellClass()
                {
                    FirstRow = Linha,
                    LastRow = Linha,
                    FirstCol = 1,
                    LastCol = 9
                };

                // Columns 2 to 9 get empty header-styled cells, covering the same span that the
                // merged cell in column 1 covers.
                Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.cabecalho));
                Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.cabecalho));
                Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.cabecalho));
                Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.cabecalho));
                Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.cabecalho));
                Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.cabecalho));
                Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.cabecalho));
                Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.cabecalho));
                Celulas.Add(new InformacaoPlanilha(Linha, 1, ExcelStyle.cabecalho, "Consultor: " + Consultor.NomeUsuario, true, Merge));

                ++Linha;

                // Each date produces a summary row (Data in 2–3, Motivo in 4–5, Justificativa in
                // 6–9), then a column-heading row, then one row per agenda.
                foreach (var Result in Consultor.Datas)
                {
                    Merge.FirstRow = Linha;
                    Merge.LastRow = Linha;
                    Merge.FirstCol = 2;
                    Merge.LastCol = 3;

                    // Column 3 lies inside the 2–3 merge, so it gets an empty styled cell, as
                    // columns 5 and 7–9 do for the merges that follow.
                    Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.cabecalho));
                    Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.cabecalho, $"Data: {Result.DataAgenda}", true, Merge));

                    Merge.FirstRow = Linha;
                    Merge.LastRow = Linha;
                    Merge.FirstCol = 4;
                    Merge.LastCol = 5;

                    Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.cabecalho));
                    Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.cabecalho, $"Motivo: {Result.DescricaoMotivo}", true, Merge));

                    Merge.FirstRow = Linha;
                    Merge.LastRow = Linha;
                    Merge.FirstCol = 6;
                    Merge.LastCol = 9;

                    Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.cabecalho));
                    Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.cabecalho));
                    Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.cabecalho));
                    Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.cabecalho, $"Justificativa: {Result.Justificativa}", true, Merge));

                    ++Linha;

                    // The headings start at column 3. Column 2 is used only by the merged "Data"
                    // cell above.
                    Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.cabecalho, "Hora", true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.cabecalho, "Comentário Agenda", true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.cabecalho, "Ficha", true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.cabecalho, "Nome Cliente", true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.cabecalho, "Modelo", true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.cabecalho, "Potencial", true));
                    Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.cabecalho, "Data Agendamento", true));

                    ++Linha;

                    // A date with no agendas still gets its summary row and heading row, but no
                    // data rows.
                    foreach (var Agenda in Result.Agendas)
                    {
                        Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.colunaDados, Agenda.Hora, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.colunaDados, Agenda.Comentario, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.colunaDados, Agenda.Ficha, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.colunaDados, Agenda.NomeCliente, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.colunaDados, Agenda.DesModelo, true));
                        Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.colunaDados, Agenda.Potencial, true));
                        // This overload takes a format string, so the scheduling date is written
                        // as day/month/year hour:minute.
                        Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.colunaDados, Agenda.DtaAgendamento, "dd/MM/yyyy HH:mm"));
                        ++Linha;
                    }
                }
            }
        }


    }
}
