/*
 * Drives purchasing modules through an IMelveLinDbContext built with DispatchProxy and inspects
 * the SQL texts it received. For two tests it also checks the transactions it received. The
 * subclass here keeps the transaction of each SQL call, so tests can check that reads of the
 * highest number run inside the caller's transaction. The other tests check an order type decision
 * and the shape of a report query.
 */
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Cotacao;
using MelveLin.Infra.Interfaces;
using MelveLin.Pecas.Model;
using MelveLin.Pecas.Modulos;
using Xunit;

namespace MelveLin.Tests.Pecas
{
    /// <summary>
    /// Parts purchasing: quotations, purchase orders and the third-party parts report.
    /// </summary>
    public class PecCotacaoOrdemCompraTerceirosTests
    {
        /// <summary>Also keeps the transaction each SQL call was given.</summary>
        public class ContextoComTransacao : ContextoGravado
        {
            /// <summary>
            /// Holds one entry per SQL call, in call order, so index 0 lines up with Sql[0].
            /// </summary>
            public List<IDbTransaction> Transacoes = new List<IDbTransaction>();

            protected override object Invoke(MethodInfo metodo, object[] args)
            {
                // A string first argument is treated as SQL text. The entry is null when there are
                // fewer than three arguments or the third is not an IDbTransaction.
                if (args.Length > 0 && args[0] is string)
                    Transacoes.Add(args.Length > 2 ? args[2] as IDbTransaction : null);
                // Delegating afterwards lets the base class still handle the call and produce its
                // answer.
                return base.Invoke(metodo, args);
            }
        }

        /// <summary>
        /// Inert transaction used only for its reference identity in Assert.Same.
        /// </summary>
        private class Transacao : IDbTransaction
        {
            public IDbConnection Connection => null;
            public IsolationLevel IsolationLevel => IsolationLevel.ReadCommitted;
            public void Commit() { }
            public void Rollback() { }
            public void Dispose() { }
        }

        /// <summary>
        /// DispatchProxy.Create returns the interface type, so the cast goes through object to
        /// reach the subclass and its Transacoes list.
        /// </summary>
        private static ContextoComTransacao NovoComTransacao() =>
            (ContextoComTransacao)(object)DispatchProxy.Create<IMelveLinDbContext, ContextoComTransacao>();

        [Fact]
        public void Numero_da_nova_cotacao_e_lido_na_transacao_de_quem_grava()
        {
            var contexto = NovoComTransacao();
            var transacao = new Transacao();

            ContextoGravado.Modulo<PecCotacaoModulo>(contexto.Contexto)
                .CriaRegistroPecCotacao(new PecCotacaoModel { Empresa = 1, Revenda = 1 }, transacao);

            // Sql[0] and Transacoes[0] both refer to the first SQL call, the read of the highest
            // quotation number.
            Assert.Contains("max(COTACAO)", contexto.Sql[0]);
            Assert.Same(transacao, contexto.Transacoes[0]);
        }

        [Fact]
        public void Sequencia_do_novo_servico_da_cotacao_e_lida_na_transacao_de_quem_grava()
        {
            var contexto = NovoComTransacao();
            var transacao = new Transacao();

            ContextoGravado.Modulo<PecCotacaoServicoModulo>(contexto.Contexto)
                .CriaRegistroPecCotacaoServico(new PecCotacaoServicoModel { Empresa = 1, Revenda = 1, Cotacao = 7, DesServico = "x" }, transacao);

            Assert.Contains("max(pcs.SEQUENCIA)", contexto.Sql[0]);
            Assert.Same(transacao, contexto.Transacoes[0]);
        }

        [Fact]
        public void Ordens_so_de_demanda_criada_dao_o_tipo_de_pedido_F()
        {
            var contexto = ContextoGravado.Novo();
            // Every answer of this type reads DemandaCriada 'S' and Origem 'B', so orders 10 and
            // 11 both come only from a created demand.
            contexto.Respostas[typeof(DemandaOrdemCompraModel)] = new DemandaOrdemCompraModel { DemandaCriada = 'S', Origem = 'B', Contato = 5 };

            var tipo = ContextoGravado.Modulo<PecOrdemCompraModulo>(contexto.Contexto)
                .VerificaOrdemComprasTipoPedidoSelrozo(1, 1, new List<int> { 10, 11 }, null);

            Assert.Equal("F", tipo);
        }

        [Fact]
        public void Relatorio_de_pecas_de_terceiros_sem_item_nao_filtra_as_notas_de_descricao_livre()
        {
            var contexto = ContextoGravado.Novo();

            // TipoMostrarNotas 'T' is given with no item set, so the query must still bring in the
            // free-description notes through UNION and bind no :ItemEstoque.
            ContextoGravado.Modulo<PecasTerceirosModulo>(contexto.Contexto)
                .ObterListaPecasPertenceTerceiros(new FiltroPecasPertenceTerceirosModel { Empresa = 1, Revenda = 1, TipoMostrarNotas = 'T' });

            Assert.Contains("UNION", contexto.Sql[0]);
            Assert.DoesNotContain(":ItemEstoque", contexto.Sql[0]);
        }
    }
}
