/*
 * Checks Selrozo modules against a recording context: the dashboard's vehicle filter and its
 * monthly plan filter text, the purchase suggestion's SQL and parameters up to its list query, how
 * a suggestion item reads its packaging, and the packaging multiple check. It also checks the
 * unblocked-schedule report, which reuses the CRM test's rows and its date-order check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.Fabrica.Selrozo.Model;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Tests.CRM;
using Xunit;

namespace MelveLin.Tests.Selrozo
{
    /// <summary>
    /// Selrozo dashboard, purchase suggestion and unblocked-schedule report.
    /// </summary>
    public class SelrozoDashboardSugestaoAgendasTests
    {
        [Fact]
        public void The_transferred_and_closed_deal_bars_count_their_own_vehicles()
        {
            // Each vehicle has its own Imagem and Ordenacao values. Filtering by T must return
            // only the first and filtering by N only the second, and Assert.Same requires the same
            // instances, not copies.
            var transferido = new DetalhesVeiculoDashboard { Chassi = "T1", Imagem = "4", Ordenacao = "7" };
            var negocioFechado = new DetalhesVeiculoDashboard { Chassi = "N1", Imagem = "5", Ordenacao = "1" };
            var lista = new List<DetalhesVeiculoDashboard> { transferido, negocioFechado };
            var modulo = ContextoGravado.Modulo<DadosDashboardModulo>(ContextoGravado.Novo().Contexto);

            Assert.Same(transferido, Assert.Single(modulo.FiltraSituacaoControleVeiculos(lista, "T")));
            Assert.Same(negocioFechado, Assert.Single(modulo.FiltraSituacaoControleVeiculos(lista, "N")));
        }

        [Fact]
        public void The_billed_to_customer_bucket_does_not_also_require_a_return_invoice()
        {
            var filtro = ContextoGravado.Modulo<DadosDashboardModulo>(ContextoGravado.Novo().Contexto).RetornaFiltroPlanoMensal("F");

            // For F, the filter text must contain the DEVVEI.CONTATO null test and must not
            // contain the DEVVEI.STATUS condition. Both are matched as exact substrings, so a
            // change of spacing or case breaks this test.
            Assert.Contains("DEVVEI.CONTATO is null", filtro);
            Assert.DoesNotContain("coalesce(DEVVEI.STATUS, 'A') != 'A'", filtro);
        }

        [Fact]
        public void The_selected_suppliers_are_bound_one_value_each()
        {
            var contexto = ContextoGravado.Novo();
            // PararEm makes the context throw ContextoGravado.Parada at ObterLista, and the
            // command is already recorded by then, so the suggestion stops before it handles any
            // results.
            contexto.PararEm = "ObterLista";
            var modulo = ContextoGravado.Modulo<ToySugestaoModulo>(contexto.Contexto);
            modulo.Empresa = 1;
            modulo.Revenda = 2;

            Assert.Throws<ContextoGravado.Parada>(() => modulo.GerarToySugestao(new ToySugestaoParametros(new ToySugestaoParametrosTela { fornecedoresSelecionados = "120, 340" }, null)));

            var (_, sql, parametros) = contexto.Comandos.Last();
            Assert.Contains("PIF.FORNECEDOR in :fornecedoresSelecionados", sql);
            // The supplier text "120, 340" has a space after the comma. It must be bound as the
            // ints 120 and 340 in one list parameter that the IN clause uses.
            Assert.Equal(new[] { 120, 340 }, parametros.GetType().GetProperty("fornecedoresSelecionados").GetValue(parametros) as IEnumerable<int>);
        }

        [Fact]
        public void An_item_without_packaging_is_listed_with_packaging_1()
        {
            var contexto = ContextoGravado.Novo();
            // This is the one row answering the List<IDictionary<string, object>> query, with
            // QTD_EMBALAGEM null and every other column filled.
            contexto.Respostas[typeof(List<IDictionary<string, object>>)] = new List<IDictionary<string, object>>
            {
                new Dictionary<string, object>
                {
                    ["EMPRESA"] = 1, ["REVENDA"] = 2, ["SUGESTAO"] = 3, ["ITEM_ESTOQUE"] = 44, ["PRECO_UNITARIO"] = 10,
                    ["QUANTIDADE"] = 6, ["QUANTIDADE_SUGERIDA"] = 6, ["QUANTIDADE_DISPONIVEL"] = 0, ["QUANTIDADE_PENDENTE"] = 0,
                    ["QUANTIDADE_PENDENTE_BO"] = 0, ["ITEM_ESTOQUE_PUB"] = "ABC-1", ["DES_ITEM_ESTOQUE"] = "FILTRO", ["LOTE_COMPRA"] = 1,
                    ["ITEM_DE_FABRICA"] = "S", ["UNIDADE_MEDIDA"] = "PC", ["DES_UNIDADE_MEDIDA"] = "PECA", ["QTD_EMBALAGEM"] = null,
                    ["CLASS_ABC"] = "A", ["CLASS_XYZ"] = "X", ["CLASSE_ESPECIAL"] = "  ", ["QUANTIDADE_PENDENTE_VOR"] = 0,
                    ["QUANTIDADE_PENDENTE_URG"] = 0, ["QUANTIDADE_PENDENTE_ESP"] = 0, ["QUANTIDADE_PENDENTE_BAL"] = 0
                }
            };

            var item = Assert.Single(new ToyItemSugestaoModulo(1, 2, 3, contexto.Contexto).GetToyItensSugestao());

            Assert.Equal(1, item.embalagem);
        }

        [Fact]
        public void A_quantity_that_is_a_multiple_of_a_fractional_packaging_is_accepted()
        {
            var contexto = ContextoGravado.Novo();
            // LOTE_COMPRA 0 and QTD_EMBALAGEM 0.1 answer the single-row read, so quantities are
            // checked against packages of 0.1, and 1.55, which is 15.5 packages, must throw.
            contexto.Respostas[typeof(IDictionary<string, object>)] = new Dictionary<string, object> { ["LOTE_COMPRA"] = 0, ["QTD_EMBALAGEM"] = 0.1 };
            var modulo = new ToyItemSugestaoModulo(1, 2, 3, contexto.Contexto);

            modulo.SugestaoVerificaEmbalagem(44, 1.5);   // 15 packages of 0.1

            Assert.ThrowsAny<Exception>(() => modulo.SugestaoVerificaEmbalagem(44, 1.55));
        }

        [Fact]
        public void Each_block_reason_lists_its_own_appointments_in_date_order()
        {
            var contexto = ContextoGravado.Novo();
            // Uses the same rows and the same check as the CRM blocked-appointment test, so both
            // reports must group and order those rows alike.
            contexto.Respostas[typeof(List<CacAgendaBloqueioVendedorModulo.ObterAgendasBloqueadasModel>)] = CacAgendaBloqueioVendedorTests.AgendasBloqueadas();
            var request = new DesbloqueioAgendasRequest
            {
                Empresa = 1, Revenda = 1, EmpresaRevenda = "1.1", Consultor = -1,
                DataIni = new DateTime(2024, 2, 1), DataFim = new DateTime(2024, 3, 31)
            };

            CacAgendaBloqueioVendedorTests.ConfereDatasPorMotivo(() => ContextoGravado.Modulo<DesbloqueioAgendasModulo>(contexto.Contexto).ObterDesbloqueioAgendas(request));
        }
    }
}
