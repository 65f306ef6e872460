/*
 * Builds a weekly delivery board as an .xls workbook for one company, dealer and start date.
 * GeraPlanilhaExcel first runs ValidarFiltros, then GerarPlanilha fetches the board data and fills
 * a single list of cells. Title rows occupy sheet rows 1 to 3, column headers row 5 and data rows
 * row 6 onward, leaving row 4 blank. Headers and data are written only when the result has both
 * parts.
 */
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.Excel;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Net;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    public class QuadroDeEntregaReport
    {
        public RetornaPlanilhaExcel GeraPlanilhaExcel(QuadroDeEntregaRequest Filtros)
        {
            RetornaPlanilhaExcel RetornoPlanilha = new RetornaPlanilhaExcel();
            ValidarFiltros(Filtros);
            // The name carries the current local time down to the second, in
            // day-month-year-hour-minute-second order.
            RetornoPlanilha.nomeArquivo = "QuadroDeEntrega_" + DateTime.Now.ToString("ddMMyyyyHHmmss") + ".xls";
            RetornoPlanilha.arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilha(Filtros), false);
            return RetornoPlanilha;
        }

        private PlanilhaExcel GerarPlanilha(QuadroDeEntregaRequest Filtros)
        {
            QuadroDeEntregaResult Dados = new DadosQuadroDeEntregaModulo().ObterListaBoxEntregasExcel(Filtros.Empresa, Filtros.Revenda, Filtros.Data, 6);

            List<InformacaoPlanilha> Celulas = new List<InformacaoPlanilha>();
            Cabecalho(ref Celulas,Filtros);
            // If either part is null, the sheet holds only the three title rows.
            if (Dados.Cabecalho != null && Dados.Linhas != null)
            {
                CabecalhoColunas(ref Celulas, Dados.Cabecalho);
                Linhas(ref Celulas, Dados.Linhas);
            }

            var arquivosModelos = new PlanilhaExcel(ExcelFileExtension.xls, new PlanilhaModel("Plan1", Celulas));
            return arquivosModelos;
        }

        public void ValidarFiltros(QuadroDeEntregaRequest Filtros)
        {
            var erros = new ExceptionList();

            // Zero or negative values count as missing, and both messages can accumulate before
            // the single call below.
            if (Filtros.Empresa <= 0) { erros.AddMessage("Empresa não informada."); }
            if (Filtros.Revenda <= 0) { erros.AddMessage("Revenda não informada."); }

            erros.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }
        private void Cabecalho(ref List<InformacaoPlanilha> Celulas,QuadroDeEntregaRequest Filtros)
        {
            string StrRevenda = Filtros.Empresa + "." + Filtros.Revenda + "  - " + GerRevendaModulo.BuscaGerRevenda(Filtros.Empresa, Filtros.Revenda, "NOME_FANTASIA");
            int LinhaAtual = 1;
            int ColunaAtual = 1;
            // The same merge object, spanning columns 1 to 8, is passed to all three title cells,
            // with only its row fields moved between them.
            ExcelMergeCellClass MergeFiltros = new ExcelMergeCellClass() { FirstRow = LinhaAtual, LastRow = LinhaAtual, FirstCol = ColunaAtual, LastCol = 8 };
            // The range ends six days after Data, so a start on day 1 reads day 1 to day 7, seven
            // days inclusive.
            Celulas.Add(new InformacaoPlanilha(LinhaAtual, ColunaAtual, ExcelStyle.Titulo, "Quadro de Entregas - De " + Filtros.Data.ToString("dd/MM/yyyy") + " até " + Filtros.Data.AddDays(6).ToString("dd/MM/yyyy"), true, MergeFiltros));

            LinhaAtual++;
            MergeFiltros.FirstRow = LinhaAtual;
            MergeFiltros.LastRow = LinhaAtual;
            Celulas.Add(new InformacaoPlanilha(LinhaAtual, ColunaAtual, StrRevenda, MergeFiltros));

            LinhaAtual++;
            MergeFiltros.FirstRow = LinhaAtual;
            MergeFiltros.LastRow = LinhaAtual;
            Celulas.Add(new InformacaoPlanilha(LinhaAtual, ColunaAtual, "Gerado por: " + GerUsuario.BuscaNome(Filtros.Usuario)+ " - " + DateTime.Now.ToString("dd/MM/yyyy HH:mm"), MergeFiltros));
        }
        private void CabecalhoColunas(ref List<InformacaoPlanilha> Celulas, QuadroDeEntregaLinhaModel Cabecalho)
        {
            // The column position comes from each entry's Coluna value, not from its order in the
            // list.
            int LinhaAtual = 5;
            foreach(var coluna in Cabecalho.Colunas)
                Celulas.Add(new InformacaoPlanilha(LinhaAtual, coluna.Coluna, ExcelStyle.CabecalhoPadrao, coluna.Valor, false, null));
        }
        private void Linhas(ref List<InformacaoPlanilha> Celulas, List<QuadroDeEntregaLinhaModel> Linhas)
        {
            int LinhaAtual = 6;
            foreach (var linha in Linhas)
            {
                foreach(var coluna in linha.Colunas)
                    Celulas.Add(new InformacaoPlanilha(LinhaAtual, coluna.Coluna, coluna.Coluna == 1? ExcelStyle.LinhaPadraoCinza : ExcelStyle.LinhaPadrao, coluna.Valor, false, null));

                // Each entry takes its own sheet row, so the nth entry lands on row 5 + n.
                LinhaAtual++;
            }
        }
    }
}
