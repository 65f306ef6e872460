/*
 * Runs PecItemEstoqueModulo and PecItemEstoqueFuncoesModulo against ContextoGravado and checks
 * returned values, thrown messages, or the SQL and parameters produced. Each test primes Respostas
 * by type to steer one branch, such as a contact's Situacao. It then asserts on the first, last or
 * matching entry of Sql or Parametros.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using Xunit;

namespace MelveLin.Tests.Pecas
{
    /// <summary>
    /// Stock item register: complete items keep their dimensions, a request with no user
    /// gets no functions, the tax data binds to its model, workshop contacts are served once, the
    /// relation update keeps its company and released items with an order are committed.
    /// </summary>
    public class PecItemEstoqueCadastroTests
    {
        [Fact]
        public void Items_with_all_dimensions_are_not_listed_for_the_default_values()
        {
            // Item 10 has height, width, length and weight, while item 20 lacks weight, so only
            // "20" comes back, as text.
            var filtro = new DefineValorPadraoRequestModel
            {
                ListaItemEstoque = new List<InconsistenciasModel>
                {
                    new InconsistenciasModel { ItemEstoque = 10, AlturaItem = 2, LarguraItem = 3, ComprimentoItem = 4, PesoItem = 5 },
                    new InconsistenciasModel { ItemEstoque = 20, AlturaItem = 2, LarguraItem = 3, ComprimentoItem = 4 },
                }
            };

            Assert.Equal("20", new PecItemEstoqueFuncoesModulo().ProcuraInconsistencias(filtro));
        }

        [Fact]
        public void Functions_of_the_item_screen_are_refused_to_a_request_without_a_user()
        {
            var modulo = new PecItemEstoqueModulo(ContextoGravado.Novo().Contexto);

            // Usuario 0 counts as no user.
            var erro = Assert.Throws<BeltaroException>(() => modulo.ObtemFuncoesGeralItemEstoque(
                new ObtemFuncoesGeralItemEstoqueRequestModel { Empresa = 1, Revenda = 1, Usuario = 0, BlnInsercao = false }));

            Assert.Equal("Nenhum usuário informado!", erro.Message);
        }

        [Fact]
        public void Tax_data_of_an_item_reads_and_saves_through_the_properties_of_its_model()
        {
            // The model's property names are the reference list. Every column alias in the read
            // and every bind name in the write must be one of them.
            var propriedades = typeof(PecItemImpostoModel).GetProperties().Select(p => p.Name).ToList();
            var contexto = ContextoGravado.Novo();
            // Single-object queries answer with empty objects.
            contexto.ObjetosVazios = true;
            var modulo = new PecItemEstoqueModulo(contexto.Contexto);

            var tela = modulo.ObtemImpostoItemEstoque(5, 1, 100);
            modulo.AlterarImpostoItemEstoque(0, 1, 100, new PecItemImpostoModel { SegmentoNcm = 7 });

            // The read is the first SQL selecting from PEC_ITEM_ESTOQUE. Its " as Name" aliases
            // are pulled out by regex.
            var leitura = contexto.Sql.First(s => s.Contains("from") && s.Contains("PEC_ITEM_ESTOQUE"));
            Assert.All(Regex.Matches(leitura, @" as (\w+)").Select(m => m.Groups[1].Value), nome => Assert.Contains(nome, propriedades));
            // The segment is editable for every user.
            Assert.True(tela.Campos["SegmentoNcm"]);
            // The write is the last SQL, and its :Name binds are checked the same way.
            var gravacao = contexto.Sql.Last();
            Assert.All(Regex.Matches(gravacao, @":(\w+)").Select(m => m.Groups[1].Value), nome => Assert.Contains(nome, propriedades));
        }

        [Fact]
        public void A_part_served_to_an_open_workshop_contact_touches_no_counter_row()
        {
            var contexto = ContextoGravado.Novo();
            // Open ('A') workshop ('O') contact: the pending quantity must be committed by exactly
            // one statement, and no counter row may be touched.
            contexto.Respostas[typeof(CacDetalheContatoModel)] = new CacDetalheContatoModel { Situacao = "A", Origem = "O" };
            var modulo = new PecItemEstoqueModulo(contexto.Contexto);

            modulo.GravaPecaSolicitada(
                new ParamAtualizaItemPendenteModel { Empresa = 1, Revenda = 1, CodigoItem = 100, Quantidade = 0, ComprometeItemPendente = true },
                new LancamentoItemPendenteModel { Contato = 9, Contador = 1, NroLancamento = 3, Quantidade = 2 });

            Assert.DoesNotContain(contexto.Sql, s => s.Contains("PEC_PECA_BALCAO") || s.Contains("QTD_NEGOCIACAO"));
            Assert.Single(contexto.Sql, s => s.Contains("QTD_COMPROMETIDA"));
        }

        [Fact]
        public void A_finished_workshop_contact_has_its_pending_row_closed_once()
        {
            var contexto = ContextoGravado.Novo();
            // With Situacao "F", exactly one statement may touch OFI_PECA_PENDENTE.
            contexto.Respostas[typeof(CacDetalheContatoModel)] = new CacDetalheContatoModel { Situacao = "F", Origem = "O" };
            var modulo = new PecItemEstoqueModulo(contexto.Contexto);

            modulo.GravaPecaSolicitada(
                new ParamAtualizaItemPendenteModel { Empresa = 1, Revenda = 1, CodigoItem = 100, ComprometeItemPendente = false },
                new LancamentoItemPendenteModel { Contato = 9, Contador = 1, Quantidade = 2 });

            Assert.Single(contexto.Sql, s => s.Contains("OFI_PECA_PENDENTE"));
        }

        [Fact]
        public void An_existing_item_relation_is_repointed_within_its_company()
        {
            var contexto = ContextoGravado.Novo();
            // The relation lookup finds an existing row, so the update path runs.
            contexto.Respostas[typeof(PecItemRelacaoModel)] = new PecItemRelacaoModel();
            var modulo = new PecItemEstoqueModulo(contexto.Contexto);

            modulo.AtualizaRelacao(new AtualizaRelacaoRequest { Empresa = 1, ItemEstoqueSubstituto = 500, ItemEstoqueSubstituido = 400 });

            var parametros = contexto.Parametros.Last();
            // EmpresaOriginal comes from the request's Empresa 1, keeping the update inside that
            // company.
            Assert.Equal(1, parametros.GetType().GetProperty("EmpresaOriginal").GetValue(parametros));
        }

        [Fact]
        public void A_released_item_with_an_order_is_committed_when_pending_items_are_committed()
        {
            var contexto = ContextoGravado.Novo();
            // Every string answer is "S", and the pending order answer has quantity 2.
            contexto.Respostas[typeof(string)] = "S";
            contexto.Respostas[typeof(PecItemPedidoPecaPendenteResult)] = new PecItemPedidoPecaPendenteResult { Quantidade = 2 };
            var modulo = new PecItemEstoqueModulo(contexto.Contexto);

            modulo.AtualizaPecItemRevenda(new ObtemRegistroItensEmConferenciaResult { ItemEstoque = 100, Pedido = "77", QtdConferida = 1 }, 1, 1, 1);

            // The commit of the released quantity must be the last statement run.
            Assert.Contains("QTD_COMPROMETIDA", contexto.Sql.Last());
        }
    }
}
