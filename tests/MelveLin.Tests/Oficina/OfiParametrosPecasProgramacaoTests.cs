/*
 * Each test gives one workshop module a fresh recorded context, calls one method, and checks the
 * SQL text, the bound parameter objects, or that nothing was sent at all. Canned answers are keyed
 * by result type. PararEm makes the context throw Parada at the named call, so a test can inspect
 * the statement sent up to that point without the rest of the method running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    /// <summary>
    /// Workshop modules: workshop and clocking parameters, O.S. parts, requested parts,
    /// workshop scheduling, problem register, visit reports and third-party service requisitions.
    /// </summary>
    public class OfiParametrosPecasProgramacaoTests
    {
        /// <summary>
        /// The null-conditional yields null for a missing property, so a renamed parameter fails
        /// the equality check instead of throwing.
        /// </summary>
        private static object Valor(object parametros, string nome) =>
            parametros.GetType().GetProperty(nome)?.GetValue(parametros);

        [Fact]
        public void Parametros_do_CDT_existentes_ligam_a_data_do_ultimo_CDT_com_a_hora()
        {
            var contexto = ContextoGravado.Novo();
            // With every integer query answering 1, the module takes the path for parameters that
            // already exist, and the stop at Execute leaves the update as the last recorded
            // statement.
            contexto.Respostas[typeof(int)] = 1;
            contexto.PararEm = "Execute";
            var modulo = ContextoGravado.Modulo<OfiParametroCDTModulo>(contexto.Contexto);
            // The time of day is set so the check proves the bound value keeps it, not only the
            // date.
            var data = new DateTime(2024, 3, 5, 14, 30, 0);

            Assert.Throws<ContextoGravado.Parada>(() => modulo.PutParametroCDT(new OfiParametroCDTModel { Empresa = 1, Revenda = 2, DataUltimoCDT = data }));

            Assert.Contains("DATA_ULTIMO_CDT = :DataUltimoCDT", contexto.Sql.Last());
            Assert.Equal(data, Valor(contexto.Parametros.Last(), "DataUltimoCDT"));
        }

        [Fact]
        public void Bloqueio_sem_orcamento_para_pos_venda_nao_consulta_e_nao_bloqueia()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<OfiParametroModulo>(contexto.Contexto);

            // Neither 'F' nor 'H' may reach the database, since both answers come from the type
            // alone.
            Assert.False(modulo.bloquearOrcamentoNaoAprovado(1, 1, 'F'));
            Assert.False(modulo.bloquearOrcamentoNaoAprovado(1, 1, 'H'));
            Assert.Empty(contexto.Sql);
        }

        [Fact]
        public void Nova_validacao_do_checklist_Renault_exige_o_documento_da_pre_OS()
        {
            var modulo = ContextoGravado.Modulo<OfiParametroModulo>(ContextoGravado.Novo().Contexto);

            // The second argument selects the new validation, and with UsaPreOsDocumento 'S' but
            // no DocPreOs the call must throw.
            Assert.Throws<BeltaroException>(() => modulo.ValidaChecklistPadraoRenault(new OfiParametroCompletoModel { UsaPreOsDocumento = 'S', DocPreOs = null }, true));
        }

        [Fact]
        public void Situacao_com_alias_liga_as_OS_como_lista_e_acrescenta_a_condicao_ao_SQL()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<OfiPecaOSModulo>(contexto.Contexto);

            modulo.AlteraSituacaoComAlias(1, 1, "10,20", "E", " and {ALIAS_SUBSTITUIR}NRO_SOLICITACAO = 3");

            // The placeholder is removed, so " and {ALIAS_SUBSTITUIR}NRO_SOLICITACAO = 3" becomes
            // "and NRO_SOLICITACAO = 3" in the text, and no :substituir bind is left behind.
            Assert.Contains("and NRO_SOLICITACAO = 3", contexto.Sql[0]);
            Assert.DoesNotContain(":substituir", contexto.Sql[0]);
            // The comma-separated "10,20" must arrive as one list parameter named OSSelec holding
            // 10 and 20, in that order.
            Assert.Equal(new List<int> { 10, 20 }, Valor(contexto.Parametros[0], "OSSelec"));
        }

        [Fact]
        public void Pecas_da_OS_com_mais_de_uma_tributacao_tem_um_so_alias_para_a_quantidade()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<OfiPecaOSModulo>(contexto.Contexto);

            modulo.BuscaOfiPecaOsMaisTribItem(1, 1, 300, null, null);

            // Only one Quantidade alias is expected, placed right after the expression that closes
            // with coalesce(OPO.QTD_DEVOLVIDA, 0)).
            Assert.Contains("coalesce(OPO.QTD_DEVOLVIDA, 0)) as Quantidade", contexto.Sql[0]);
        }

        [Fact]
        public void Inclusao_de_peca_solicitada_liga_o_item_do_pedido_de_compra()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<OfiPecaSolicitadaModulo>(contexto.Contexto);

            modulo.CriaRegistroOfiPecaSolicitada(new OfiPecaSolicitadaModel { Empresa = 1, Revenda = 1 });

            // Even with only company and dealership set, the insert must list :CodItemPedidoCompra
            // followed by a comma, so another value comes after it.
            Assert.Contains(":CodItemPedidoCompra,", contexto.Sql[0]);
        }

        [Fact]
        public void Exclusao_da_agenda_pelo_numero_da_OS_filtra_a_OS()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<OfiProgramacaoOficinaModulo>(contexto.Contexto);

            modulo.ExcluirOfiProgramacaoOficina(1, 1, 123);

            // The delete must filter on the O.S. number and must not mention CONTATO anywhere.
            Assert.Contains("NRO_OS = :nroOs", contexto.Sql[0]);
            Assert.DoesNotContain("CONTATO", contexto.Sql[0]);
        }

        [Fact]
        public void Diagnostico_sem_problema_de_origem_insere_um_novo_registro()
        {
            var contexto = ContextoGravado.Novo();
            contexto.ObjetosVazios = true;
            var modulo = ContextoGravado.Modulo<OfiRegistroProblemaModulo>(contexto.Contexto);

            // With ProblemaOrigem 0 there is no origin problem, so exactly one statement is
            // expected: the insert, with no lookup or update before it.
            modulo.SalvarDiagnosticoRegistroProblema(new SalvarDiagnosticoRegistroProblemaRequestModel { Empresa = 1, ProblemaOrigem = 0, Registro = new OfiRegistroProblemaBaseModel { Empresa = 1 } });

            Assert.Single(contexto.Sql);
            Assert.StartsWith("insert into OFI_REGISTRO_PROBLEMA", contexto.Sql[0]);
        }

        [Fact]
        public void Relatorios_de_visita_pela_emissao_incluem_o_dia_final_inteiro()
        {
            var modulo = ContextoGravado.Modulo<OfiRelatorioVisitaModulo>(ContextoGravado.Novo().Contexto);
            var parametros = new OfiRelatorioVisitaCompletaParamModel { DtaEmissaoIni = new DateTime(2024, 3, 1), DtaEmissaoFim = new DateTime(2024, 3, 10) };

            modulo.MontaWhere(parametros);

            // MontaWhere changes the model in place: an end date at midnight becomes 23:59:59 of
            // the same day, so records issued during that last day fall inside the range.
            Assert.Equal(new DateTime(2024, 3, 10, 23, 59, 59), parametros.DtaEmissaoFim);
        }

        [Fact]
        public void Pesquisa_de_requisicoes_por_chassi_ou_nota_sem_correspondencia_nao_traz_nada()
        {
            foreach (var filtro in new[]
            {
                new RequestPesquisarModel { Empresa = 1, Chassi = "9BWZZZ" },
                new RequestPesquisarModel { Empresa = 1, Placa = "ABC1234" },
                new RequestPesquisarModel { Empresa = 1, NroNotaServico = 555 },
            })
            {
                // Each filter gets its own context, so Sql.Last belongs to that search alone. When
                // the chassis, plate or invoice finds no match, the final query must carry 1 = 0,
                // which matches no row.
                var contexto = ContextoGravado.Novo();
                var modulo = ContextoGravado.Modulo<OfiRequisicaoServicoTerceirosModulo>(contexto.Contexto);

                modulo.Pesquisar(filtro);

                Assert.Contains("1 = 0", contexto.Sql.Last());
            }
        }
    }
}
