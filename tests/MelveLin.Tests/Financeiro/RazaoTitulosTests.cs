/*
 * Calls two static steps of the ledger-of-titles report module directly on hand-built models, with
 * no context or database. IncluirDemaisStatus appends report entries to the list it receives.
 * AdicionaFiltrosGeraisParteUm returns the SQL text with filter clauses added after it.
 */
using System;
using System.Collections.Generic;
using MelveLin.Application.Financeiro.Modulo;
using MelveLin.DTO.Models.Comunicacao;
using MelveLin.DTO.Models.Relatorios;
using MelveLin.DTO.Models.Relatorios.Titulos;
using Xunit;

namespace MelveLin.Tests.Financeiro
{
    /// <summary>
    /// The ledger-of-titles report: turning the query rows into the report's entries.
    /// </summary>
    public class RazaoTitulosTests
    {
        [Fact]
        public void A_paid_title_row_gets_no_extra_issue_entry_from_the_other_statuses_step()
        {
            var request = new RelRazaoTitulosRequestModel
            {
                Filtros = new FiltroSelecaoRelRazaoTitulosModel
                {
                    FiltroGerais = new FiltrosGeraisRelRazaoTitulosModel
                    {
                        Data = new DataPeriodoInicioFimModel { DataIncio = new DateTime(2024, 1, 1), DataFim = new DateTime(2024, 1, 31) },
                        TipoData = RelRazaoTitulosTipos.DataEmissao
                    },
                    FiltroOpcoes = new FiltroOpcoesRelRazaoTitulosModel()
                }
            };
            // A title of 100 paid in full on 20 January, inside the January period filtered by
            // issue date.
            var pago = new RelRazaoTitulosResultModel
            {
                Tipo = "DP", Status = "PT", PagarReceber = "R", Revenda = 1, Departamento = 1, Cliente = 7, Titulo = 123, Duplicata = "01",
                ValorTitulo = 100, ValorPagamento = 100, NroPagamento = 1, MaiorPagamento = 1,
                DataEmissao = new DateTime(2024, 1, 10), DataContabil = new DateTime(2024, 1, 10), DataVencimento = new DateTime(2024, 2, 10),
                DataPagamento = new DateTime(2024, 1, 20)
            };
            var entradas = new List<RelRazaoTitulosConversaoResultModel>();

            // The entry list is filled in place, so an untouched list shows the step added nothing
            // for status PT.
            RazaoTitulosParametrosRelatorioModulo.IncluirDemaisStatus(pago, request,
                new ConversaoRazaoTitulosModel { Pagamento = 100, DataEmissao = pago.DataEmissao }, entradas);

            Assert.Empty(entradas);   // PT, DT, DE, CD, LP and PP rows are handled by their own steps
        }

        [Fact]
        public void A_request_with_an_empty_Revenda_list_keeps_the_select_and_filters_on_the_request_Revenda()
        {
            // The base select with its company filter, to which the general filters are appended.
            const string sql = " SELECT FTI.REVENDA Revenda FROM FIN_TITULO FTI where FTI.EMPRESA = :Empresa ";

            // An empty Revenda array, with 1 as the request's own Revenda.
            var sqlRelatorio = RazaoTitulosParametrosRelatorioModulo.AdicionaFiltrosGeraisParteUm(sql,
                new FiltrosGeraisRelRazaoTitulosModel { Revenda = new int[0] }, 1);

            // StartsWith checks that the original text is kept whole and that the single-reseller
            // clause follows right after it.
            Assert.StartsWith(sql + " AND FTI.REVENDA = :Revenda ", sqlRelatorio);
        }
    }
}
