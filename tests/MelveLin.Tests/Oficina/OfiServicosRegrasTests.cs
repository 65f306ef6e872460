/*
 * Checks the SQL text and bound parameters that the workshop service modules send when run over
 * the recording context. Most tests call module methods and then read contexto.Sql and
 * contexto.Parametros by position, so each depends on the order and number of commands a method
 * issues. ContextoComTransacao and TransacaoFalsa let one test check which transaction an update
 * was sent with. Valor reads one bound value by property name.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Oficina.Modulo;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    /// <summary>
    /// Workshop services: catalogue services, order lines, budget lines, requested
    /// services and service types.
    /// </summary>
    public class OfiServicosRegrasTests
    {
        /// <summary>Also records the transaction passed to each call with SQL.</summary>
        public class ContextoComTransacao : ContextoGravado
        {
            /// <summary>
            /// The test indexes this list with a position found in Sql, which assumes both lists
            /// grow for the same calls.
            /// </summary>
            public List<object> Transacoes = new List<object>();

            protected override object Invoke(MethodInfo metodo, object[] args)
            {
                // Only calls with more than two arguments whose first is SQL text add an entry;
                // the third argument is taken as the transaction.
                if (args.Length > 2 && args[0] is string)
                    Transacoes.Add(args[2]);
                return base.Invoke(metodo, args);
            }
        }

        /// <summary>A transaction that only notes whether it was committed.</summary>
        public class TransacaoFalsa : DbTransaction
        {
            /// <summary>
            /// Set by Commit; Rollback leaves it false.
            /// </summary>
            public bool Confirmada;
            public override IsolationLevel IsolationLevel => IsolationLevel.ReadCommitted;
            protected override DbConnection DbConnection => null;
            public override void Commit() => Confirmada = true;
            public override void Rollback() { }
        }

        /// <summary>
        /// GetProperty returns null for a name the parameter object lacks, so a missing name throws
        /// here rather than yielding null.
        /// </summary>
        private static object Valor(object parametros, string nome) => parametros.GetType().GetProperty(nome).GetValue(parametros);

        /// <summary>
        /// The tests expect the placeholder to be replaced by nothing: ", {ALIAS_SUBSTITUIR}
        /// NRO_SOLICITACAO" becomes ",  NRO_SOLICITACAO" with two spaces.
        /// </summary>
        private const string Condicao = " and CAST(CONCAT('C', {ALIAS_SUBSTITUIR} NRO_SOLICITACAO) as VARCHAR(6)) = :tipoServicoOS ";

        [Fact]
        public void Zerar_desconto_com_novo_desconto_atribui_VAL_DESCONTO_uma_vez()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<OfiServicoOSModulo>(contexto.Contexto);

            modulo.AtualizarValorPeloIdAtendimento(1, 1, 5, 2, 3, 100, valorDesconto: 10, zerarDesconto: true);

            // Regex.Matches counts every occurrence in the first command, so a SET list that
            // assigns the discount twice fails.
            Assert.Single(Regex.Matches(contexto.Sql[0], "VAL_DESCONTO ="));
        }

        [Fact]
        public void Condicao_da_solicitacao_entra_no_texto_do_SQL()
        {
            var contexto = ContextoGravado.Novo();
            var servicoOs = ContextoGravado.Modulo<OfiServicoOSModulo>(contexto.Contexto);
            var servico = ContextoGravado.Modulo<OfiServicoModulo>(contexto.Contexto);

            servicoOs.AlteraSituacaoeOrdemNFSE(1, 1, "10, 11", "C", Condicao);
            servicoOs.AlteraValServicoOSComAlias(1, 1, "5, 6", "C", Condicao);
            servico.AlteraSituacaoParaSeisComAlias(1, 1, "5, 6", "C", Condicao);

            // Each of the three commands must carry the condition text and must not be left with a
            // :substitui parameter.
            Assert.All(contexto.Sql, sql =>
            {
                Assert.Contains("CONCAT('C',  NRO_SOLICITACAO) as VARCHAR(6)) = :tipoServicoOS", sql);
                Assert.DoesNotContain(":substitui", sql);
            });
            // Every recorded parameter object must bind tipoServicoOS as "C".
            Assert.All(contexto.Parametros, p => Assert.Equal("C", Valor(p, "tipoServicoOS")));
        }

        [Fact]
        public void Ordens_e_contatos_selecionados_sao_ligados_como_lista()
        {
            var contexto = ContextoGravado.Novo();
            var servicoOs = ContextoGravado.Modulo<OfiServicoOSModulo>(contexto.Contexto);
            var servico = ContextoGravado.Modulo<OfiServicoModulo>(contexto.Contexto);
            var solicitado = ContextoGravado.Modulo<OfiServicoSolicitadoModulo>(contexto.Contexto);

            servicoOs.AlteraSituacaoeOrdemNFSE(1, 1, "10, 11", "C", "");
            servicoOs.AlteraValServicoOSZero(1, 1, "10, 11");
            servicoOs.AlteraValServicoOSComAlias(1, 1, "10, 11", "C", "");
            servico.AlteraSituacaoParaSeisComAlias(1, 1, "10, 11", "C", "");
            solicitado.AlteraValUnitaroZero(1, 1, "10, 11");

            // Expected list parameter per command in call order: OSSelec for the first,
            // contatosSelec for the other four. In each case the text "10, 11" must reach the
            // database as the long array {10, 11} behind "in :name".
            var nomes = new[] { "OSSelec", "contatosSelec", "contatosSelec", "contatosSelec", "contatosSelec" };
            for (int i = 0; i < nomes.Length; i++)
            {
                Assert.Contains(" in :" + nomes[i], contexto.Sql[i]);
                Assert.Equal(new long[] { 10, 11 }, ((IEnumerable<long>)Valor(contexto.Parametros[i], nomes[i])).ToArray());
            }
        }

        [Fact]
        public void Valor_de_servico_com_quantidade_zero_e_gravado()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<OfiServicoOSModulo>(contexto.Contexto);

            // A quantity of zero must still bind the given value, 300, as valServico.
            modulo.AlteraValorServicoOs(new OfiServicoOSModel { Empresa = 1, Revenda = 1, NroOS = 7, NroLancamento = 1, Quantidade = 0 }, 300);

            Assert.Equal(300m, Valor(contexto.Parametros[0], "valServico"));
        }

        [Fact]
        public void Atualizacoes_do_CDT_informam_a_linha_atualizada()
        {
            var contexto = ContextoGravado.Novo();
            // The int reply of 1 makes each update report one row, so both methods are expected to
            // return true.
            contexto.Respostas[typeof(int)] = 1;
            var modulo = ContextoGravado.Modulo<OfiServicoOSModulo>(contexto.Contexto);

            Assert.True(modulo.AtualizaSevicoOsCdt(new AtualizaServicoOsCdtModel { Empresa = 1, Revenda = 1, NroOs = 7, NroLancamento = 1 }));
            Assert.True(modulo.AtualizaSevicoCdt(new OfiServicoOSModel { Empresa = 1, Revenda = 1, NroOS = 7, NroLancamento = 1 }));
        }

        [Fact]
        public void Totais_sem_numero_valido_devolvem_nulo_sem_consultar()
        {
            var contexto = ContextoGravado.Novo();
            var servicoOs = ContextoGravado.Modulo<OfiServicoOSModulo>(contexto.Contexto);
            var orcamento = ContextoGravado.Modulo<OfiServicoOrcamentoModulo>(contexto.Contexto);

            Assert.Null(servicoOs.ValorTotalServicosOS(1, 1, ""));
            Assert.Null(orcamento.ValorTotalServicosOrcamento(1, 1, ""));
            // An empty number string must return null before any command is recorded.
            Assert.Empty(contexto.Comandos);
        }

        [Fact]
        public void Quantidade_de_servicos_junta_a_solicitacao_pelo_numero()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<OfiServicoOSModulo>(contexto.Contexto);

            modulo.ObterQuantidadeServicos(1, 1, 7);

            Assert.Contains("OOS.NRO_SOLICITACAO = OS.NRO_SOLICITACAO", contexto.Sql[0]);
        }

        [Fact]
        public void Mecanico_da_solicitacao_e_gravado_na_transacao_da_OS()
        {
            var contexto = (ContextoComTransacao)(object)DispatchProxy.Create<IMelveLinDbContext, ContextoComTransacao>();
            contexto.ObjetosVazios = true;
            var modulo = ContextoGravado.Modulo<OfiServicoOSModulo>(contexto.Contexto);
            var transacao = new TransacaoFalsa();

            modulo.GravaMecanicoEmLancamentoDaOS(1, 1, 7, 1, 33, transacao);

            // Finds the first update of OFI_SERVICO_SOLICITADO and requires that the transaction
            // recorded at that position be the same object that was passed in.
            var i = contexto.Sql.FindIndex(s => s.Contains("update OFI_SERVICO_SOLICITADO"));
            Assert.True(i >= 0);
            Assert.Same(transacao, contexto.Transacoes[i]);
        }

        [Fact]
        public void Servico_de_fabrica_do_servico_solicitado_e_lido_com_o_nome_da_propriedade()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<OfiServicoSolicitadoModulo>(contexto.Contexto);

            modulo.ObterOfiServicoSolicitadoPorOrcamento(1, 1, 5, null, null);

            // The word boundary rejects longer names such as ServicoFabricaX; the alias is checked
            // both in the sent SQL and in the public select constant.
            Assert.Matches(@"SERVICO_FABRICA ServicoFabrica\b", contexto.Sql[0]);
            Assert.Matches(@"SERVICO_FABRICA ServicoFabrica\b", OfiServicoSolicitadoModulo.SELECT_FROM_OFI_SERVICO_SOLICITADO);
        }

        [Fact]
        public void Servico_da_TTR_e_procurado_sem_o_tempo()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<OfiServicoModulo>(contexto.Contexto);

            modulo.GetOfiServicoTTR(1, "MOD", "MO1", 2.5m);

            // The lookup receives a time of 2.5, but the query must not filter on UNIDADE_TEMPO.
            Assert.DoesNotContain("UNIDADE_TEMPO =", contexto.Sql[0]);
        }

        [Fact]
        public void Tipo_de_servico_de_recall_e_preferido_sem_union()
        {
            var contexto = ContextoGravado.Novo();
            // With the Oracle flag on, the recall type must come from a single query naming RECALL
            // and with no union, and the string reply "REC" is returned as is.
            contexto.Oracle = true;
            contexto.Respostas[typeof(string)] = "REC";
            var modulo = ContextoGravado.Modulo<OfiTipoServicoModulo>(contexto.Contexto);

            Assert.Equal("REC", modulo.ObterTipoServicoRecall(1, 1));
            Assert.Single(contexto.Sql);
            Assert.Contains("RECALL", contexto.Sql[0]);
            Assert.DoesNotContain("union", contexto.Sql[0]);
        }

        [Fact]
        public void Alteracao_de_tipo_de_servico_grava_o_codigo_aparado_e_o_contrato_N()
        {
            var contexto = ContextoGravado.Novo();
            // The call is expected to throw Parada at Execute; the parameters recorded up to then
            // are inspected afterwards.
            contexto.PararEm = nameof(IMelveLinDbContext.Execute);
            var modulo = ContextoGravado.Modulo<OfiTipoServicoModulo>(contexto.Contexto);

            Assert.Throws<ContextoGravado.Parada>(() =>
                modulo.PutOfiTipoServico(new OfiTipoServicoModel { Empresa = 1, Revenda = 1, TipoServico = "GAR " }, 1, 1, "GAR"));

            var parametros = contexto.Parametros.Last();
            // The code "GAR " must be bound trimmed to "GAR".
            Assert.Equal("GAR", Valor(parametros, "TipoServico"));
            // ToString lets the check pass whether the bound value is a char or a string.
            Assert.Equal("N", Valor(parametros, "ScaContratoManutencao")?.ToString());
        }
    }
}
