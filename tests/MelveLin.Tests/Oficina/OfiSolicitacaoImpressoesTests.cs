/*
 * Checks workshop request and printout rules against a recorded context, reading bound parameters
 * by reflection. The third-party printout test calls a non-public method after filling a private
 * dataset field. Its canned print model is the same instance the assertions later read, so changes
 * the method makes to it in place are visible.
 */
using System.Collections.Generic;
using System.Reflection;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Oficina.Modulo;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    /// <summary>
    /// Workshop request rules: several selected contacts each cleared, the
    /// allowed OS categories of all open requests, a local transaction ended when nothing changed,
    /// and the checklist and third-party service printouts.
    /// </summary>
    public class OfiSolicitacaoImpressoesTests
    {
        [Fact]
        public void Every_selected_contact_has_its_COO_and_counter_cleared()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<OfiSolicitacaoModulo>(contexto.Contexto);

            modulo.AnulaNumeroCOOeContadorCupomFiscal(1, 1, "10, 11");

            var contatos = contexto.Parametros[0].GetType().GetProperty("contatosSelec").GetValue(contexto.Parametros[0]);
            // The input "10, 11" must become contatosSelec holding the longs 10 and 11. The as
            // cast yields null for any other element type, so a mismatch fails the equality
            // instead of throwing.
            Assert.Equal(new[] { 10L, 11L }, contatos as IEnumerable<long>);
        }

        [Fact]
        public void Allowed_OS_categories_of_all_open_requests_are_returned()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(List<string>)] = new List<string> { "1,2", "5" };
            var modulo = ContextoGravado.Modulo<OfiSolicitacaoModulo>(contexto.Contexto);

            // One entry comes per open request, and the entries are joined with commas: "1,2" and
            // "5" give "1,2,5".
            Assert.Equal("1,2,5", modulo.RetornaCategoriaOsPermitida(1, 1, 7));
        }

        [Fact]
        public void Linking_with_nothing_changed_still_commits_the_local_transaction()
        {
            var contexto = ContextoGravado.Novo();
            // The stop at the commit shows that the locally opened transaction is ended.
            contexto.PararEm = nameof(IMelveLinDbContext.CommitTransaction);
            var modulo = ContextoGravado.Modulo<OfiSolicitacaoModulo>(contexto.Contexto);

            // Both methods get an empty list, so nothing is linked, and Assert.Throws matches
            // BeltaroException exactly, not a type derived from it.
            Assert.Throws<BeltaroException>(() => modulo.VincularPecaSolicitacao(new List<OfiSolicitacaoRequestModel>()));
            Assert.Throws<BeltaroException>(() => modulo.VincularServicoSolicitacao(new List<OfiSolicitacaoRequestModel>()));
        }

        [Fact]
        public void Checklist_without_a_work_order_leaves_the_issue_date_empty()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(RelatorioCheckListDadosClienteVeiculo)] = new RelatorioCheckListDadosClienteVeiculo { DataEmissaoOS = null };
            var modulo = ContextoGravado.Modulo<RelatorioCheckListOrdemServicoModulo>(contexto.Contexto);

            // An empty response and a canned row without an issue date must leave DataEmissaoOS
            // null, not a default date.
            Assert.Null(modulo.ObterDadosClienteVeiculo(new ObterOrdemServicoResponse()).DataEmissaoOS);
        }

        [Theory]
        [InlineData("10 - Troca de óleo - motor", "10", "Troca de óleo - motor")]
        [InlineData("Alinhamento", "", "Alinhamento")]
        public void Third_party_service_printout_keeps_the_whole_description(string servico, string codigo, string descricao)
        {
            var dados = new DadosImpressaoModel { Cnpj = "1", ServicoSolicitado = servico };
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(DadosImpressaoModel)] = dados;
            var modulo = ContextoGravado.Modulo<RelatorioReqServicoTerceirosModulo>(contexto.Contexto);
            // The private dataset field is set to a new instance before PopulaDataSet runs.
            typeof(RelatorioReqServicoTerceirosModulo).GetField("relReqServicoTerceirosDS", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(modulo, new RelReqServicoTerceirosDS());

            typeof(RelatorioReqServicoTerceirosModulo).GetMethod("PopulaDataSet", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(modulo, new object[] { 1, 1, 5 });

            // The text splits at its first " - " only: "10 - Troca de óleo - motor" gives code 10
            // and keeps "Troca de óleo - motor" whole, while text with no separator gives an empty
            // code and itself as the description.
            Assert.Equal(codigo, dados.CodPeca);
            Assert.Equal(descricao, dados.ServicoSolicitado);
        }
    }
}
