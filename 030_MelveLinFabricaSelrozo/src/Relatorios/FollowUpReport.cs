/*
 * Generates an .xls follow-up report: a title block, a row of week column headings, each seller's
 * data rows, and a final results block. GerarPlanilha uses the request's body when it has sellers;
 * otherwise it loads the body through the module. It then calls Cabecalho, CabecalhoColunas and
 * Linhas in that order. All three advance the shared Linha cursor, so each writes below the
 * previous one.
 */
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Excel;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    public class FollowUpReport
    {
        /// <summary>
        /// Current spreadsheet row. Cabecalho resets it to 1, and the later methods continue from
        /// it.
        /// </summary>
        private int Linha { get; set; }

        public RetornaPlanilhaExcel GeraPlanilhaExcel(FollowUpExcelRequest Filtros)
        {
            return new RetornaPlanilhaExcel()
            {
                nomeArquivo = $"FollowUp_{DateTime.Now.ToString("ddMMyyyyHHmmss")}.xls",
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilha(Filtros), false)
            };
        }

        private PlanilhaExcel GerarPlanilha(FollowUpExcelRequest Filtros)
        {
            // A supplied body with at least one seller is only validated. Otherwise the body is
            // replaced by a freshly loaded one, which this code then assumes is not null.
            if (Filtros.CorpoRelatorio != null && Filtros.CorpoRelatorio.Vendedores != null && Filtros.CorpoRelatorio.Vendedores.Count > 0)
                DadosFollowUpModulo.ValidarFiltros(Filtros);
            else
                Filtros.CorpoRelatorio = new DadosFollowUpModulo().ObterListaFollowUp(Filtros);

            List<InformacaoPlanilha> Celulas = new List<InformacaoPlanilha>();
            Cabecalho(ref Celulas, Filtros);

            // Without week headings or a seller list, the sheet holds only the title block.
            if (Filtros.CorpoRelatorio.CabecalhoSemanas != null && Filtros.CorpoRelatorio.Vendedores != null)
            {
                CabecalhoColunas(ref Celulas, Filtros.CorpoRelatorio.CabecalhoSemanas);
                Linhas(ref Celulas, Filtros.CorpoRelatorio);
            }

            return new PlanilhaExcel(
                FileExtension: ExcelFileExtension.xls,
                new PlanilhaModel(
                    NomeAba: "Plan1",
                    Celulas: Celulas
                )
            );
        }

        private void Cabecalho(ref List<InformacaoPlanilha> Celulas, FollowUpRequest Filtros)
        {
            string Texto;
            string Aux = "";
            // Example: "1.2,3.4" becomes "Filiais: 1.2 - <name>, 3.4 - <name>". Every entry must
            // contain a '.', or Temp[1] throws.
            if (Filtros.EmpresaRevenda.Contains(',' /* U+002C ',' */))
            {
                Texto = "Filiais: ";
                foreach (string EmpRev in Filtros.EmpresaRevenda.Split(',' /* U+002C ',' */))
                {
                    string[] Temp = EmpRev.Split('.' /* U+002E '.' */);
                    Texto += Aux + EmpRev + " - " + GerRevendaModulo.BuscaGerRevenda(Temp[0].ToInt(), Temp[1].ToInt(), "NOME_FANTASIA");
                    Aux = ", ";
                }
            }
            else
            {
                Texto = "Filial: ";
                string[] Temp = Filtros.EmpresaRevenda.Split('.' /* U+002E '.' */);
                Texto += Aux + Filtros.EmpresaRevenda + " - " + GerRevendaModulo.BuscaGerRevenda(Temp[0].ToInt(), Temp[1].ToInt(), "NOME_FANTASIA");
            }

            Linha = 1;

            int Coluna = 1;

            // Title lines are merged over columns 1 and 2 only, unlike the data area, whose width
            // comes from the week headings.
            ExcelMergeCellClass Merge = new ExcelMergeCellClass()
            {
                FirstRow = Linha,
                LastRow = Linha,
                FirstCol = Coluna,
                LastCol = 2
            };
            Celulas.Add(new InformacaoPlanilha(Linha, Coluna, ExcelStyle.cabecalhoTitulo, "RELATÓRIO DE FOLLOW-UP", true, Merge));
            Linha += 1;
            Merge.FirstRow = Linha;
            Merge.LastRow = Linha;
            Celulas.Add(new InformacaoPlanilha(Linha, Coluna, ExcelStyle.dadosTextoCentralizadoBold, Texto, true, Merge));
            Linha += 1;
            Merge.FirstRow = Linha;
            Merge.LastRow = Linha;
            Celulas.Add(new InformacaoPlanilha(Linha, Coluna, ExcelStyle.dadosTextoCentralizadoBold, "Período: " + Filtros.DataIni.GetValueOrDefault().ToString("dd/MM/yyyy") + " até " + Filtros.DataFim.GetValueOrDefault().ToString("dd/MM/yyyy"), true, Merge));
            Linha += 1;
            Merge.FirstRow = Linha;
            Merge.LastRow = Linha;
            if (Filtros.Vendedor > -1)
                Celulas.Add(new InformacaoPlanilha(Linha, Coluna, ExcelStyle.dadosTextoCentralizadoBold, "Vendedor: " + GerUsuario.BuscaNome(Filtros.Vendedor), true, Merge));
            else
                Celulas.Add(new InformacaoPlanilha(Linha, Coluna, ExcelStyle.dadosTextoCentralizadoBold, "Vendedor: TODOS", true, Merge));
            Linha += 1;
            Merge.FirstRow = Linha;
            Merge.LastRow = Linha;
            Celulas.Add(new InformacaoPlanilha(Linha, Coluna, ExcelStyle.dadosTextoCentralizadoBold, "Gerado por: " + GerUsuario.BuscaNome(Filtros.Usuario) + " - " + DateTime.Now.ToString("dd/MM/yyyy HH:mm"), true, Merge));
            Linha += 1;
            Merge.FirstRow = Linha;
            Merge.LastRow = Linha;
            Celulas.Add(new InformacaoPlanilha(Linha, Coluna, ExcelStyle.dadosTextoCentralizadoBold, "Interesse: " + AtendimentoAoClienteReport.Interesse(Filtros.Interesse), true, Merge));
            // Six title rows are written, leaving Linha at 7 for the column headings.
            Linha += 1;
        }

        private void CabecalhoColunas(ref List<InformacaoPlanilha> Celulas, List<FollowUpSemanasResult> Cabecalho)
        {
            // Each heading is placed at the column number it carries, so gaps or repeated numbers
            // in that list carry straight into the sheet.
            foreach (var Coluna in Cabecalho)
                Celulas.Add(new InformacaoPlanilha(Linha, Coluna.Coluna, ExcelStyle.cabecalho, Coluna.Nome, false, null));
            
            ++Linha;
        }

        private void Linhas(ref List<InformacaoPlanilha> Celulas, FollowUpResult Dados)
        {
            // An empty seller list writes nothing, not even the RESULTADOS block.
            if (Dados.Vendedores.Count > 0)
            {
                foreach (var Vendedor in Dados.Vendedores)
                {
                    // The seller's name is written in column 1 of the same row as that seller's
                    // first data line, because Linha is not advanced here.
                    Celulas.Add(new InformacaoPlanilha(Linha, 1, ExcelStyle.dadosTextoCentralizadoBold, Vendedor.VendedorNome, true, null));
                    foreach (var Result in Vendedor.Linhas)
                    {
                        foreach (var Coluna in Result.Colunas)
                            Celulas.Add(new InformacaoPlanilha(Linha, Coluna.Coluna, ExcelStyle.colunaDados, Coluna.Valor, true, null));
                        ++Linha;
                    }
                    // Leaves one blank row between sellers.
                    ++Linha;
                }

                // The totals come after all sellers, one row per entry in Resultado, positioned by
                // each value's own column number.
                Celulas.Add(new InformacaoPlanilha(Linha, 1, ExcelStyle.dadosTextoCentralizadoBold, "RESULTADOS", true, null));
                ++Linha;

                foreach (var Result in Dados.Resultado)
                {
                    foreach (var Coluna in Result.Colunas)
                        Celulas.Add(new InformacaoPlanilha(Linha, Coluna.Coluna, ExcelStyle.colunaDados, Coluna.Valor, true, null));
                    ++Linha;
                }
            }
        }
    }
}
