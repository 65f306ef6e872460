/*
 * Closes a workshop service order after a chain of checks, and returns the order's service and
 * part lines with a status message. The method first checks consent for two brand codes and asks
 * the caller to confirm. It then deletes requested parts for the contact and loads the order. Next
 * it fills both lists using SQL written for Oracle or for other databases. After that it checks
 * parameters, pending parts, PAF-ECF rules, the order status, franchises and requisitions. Only
 * then does it open a transaction, call FechamentoOs, update the latest providence and the order's
 * change date, and commit. If FechamentoOs returns false, it rolls back and throws.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo;
using System.Linq;
using System.Data.Common;
using MelveLin.Financeiro.Modulo;
using MelveLin.Contabilidade.Modulo;
using Microsoft.AspNetCore.Http;
using MelveLin.Financeiro.Compartilhado.Modulo;
using System.Text.Json;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral;
using System.Net.Mail;
using MelveLin.Services;
using System.Linq.Expressions;
using MelveLin.Infra;
using System.Net.NetworkInformation;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Seguranca;
using MelveLin.Infra.Atributos;
namespace MelveLin.Application.Oficina.Modulo
{
    public partial class OrdemServicoModulo : BaseModulo, IOrdemServicoModulo
    {

        /// <summary>
        /// The caller sees one of four outcomes. It may get a BeltaroException whose status code
        /// tells it what to do, null when the order status makes closing a no-op, a result carrying
        /// buttons and an alert when PAF-ECF rules forbid changes, or a result with both lists and
        /// the success message.
        /// </summary>
        public FecharOsResult FecharOs(FecharOsRequest request)
        {
            // The module objects below are built once and reused through the whole method. Most of
            // them receive the same DbContext that later opens the transaction.
            var PecaSolicitadaModulo = new OfiPecaSolicitadaModulo();
            var ProvidenciaModulo = new CacProvidenciaModulo(DbContext);
            var OrdemServicoModulo = new OfiOrdemServicoModulo(DbContext);
            // The dealer module gives the brand code used by the consent and status checks. The
            // same object later answers the Homologacao and UsaPAFECF questions.
            var revenda = new GerRevendaModulo(request.Empresa, request.Revenda);
            // The attendance record is loaded up front because its TipoAtendimento decides whether
            // the parts query gets the four invoice subqueries.
            var atendimento = new OfiAtendimentoModulo(DbContext).ObterAtendimento(request.Empresa, request.Revenda, request.Contato);

            var marca = revenda.Marca;

            // The result is filled step by step. ListaServicos and ListaPecas are set before most
            // validations run, so the early return at the PAF-ECF check already carries both
            // lists.
            FecharOsResult result = new FecharOsResult();
            // One query variable is reused. It holds the services SQL first and is then
            // overwritten with the parts SQL.
            string query = "";

            // The consent check runs only for the two brand codes "PEUG" and "CITR". For any other
            // brand it is skipped entirely.
            if (marca == "PEUG" || marca == "CITR")
            {
                // The contact detail is fetched with Empresa, Revenda and Contato, the same key
                // used by the attendance lookup above.
                var cacContato = new CacContatoModulo(DbContext).ObterDetalheCacContato(request.Empresa, request.Revenda, request.Contato);

                // A null in any one of the four consent fields blocks closing with status 412. All
                // four must hold a value, whatever that value is.
                if (cacContato.AceitaAcaoMarketing == null || cacContato.AceitaPesquisaSatisfacao == null || cacContato.AceitaPesquisaMarca == null || cacContato.FormaContatoPsa == null)
                {
                    throw new BeltaroException($"Antes de {"fechar"} a O.S., o cliente deverá responder as perguntas sobre o Consentimento para envio de informações para a Pesquisa FOCUS da PSA.", statusCode: 412);
                }
            }


            // This is a two-round confirmation. The first request has
            // PerguntaConfirmarFechamentoOs null or empty, so the method throws with status 208
            // and a yes/no dialog for the client to show. The client then resends the request with
            // the user's answer in that field.
            if (string.IsNullOrEmpty(request.PerguntaConfirmarFechamentoOs))
            {
                var dialog = MelveLin.ExceptionManager.ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Confirma fechamento da O.S.?");
                throw new BeltaroException("Operação necessita de confirmação", dialogo: dialog, statusCode: 208);
            }
            // Only the exact string "S" counts as confirmation. Any other answer, such as "N" or
            // "s", ends the call with status 412.
            if (request.PerguntaConfirmarFechamentoOs != "S")
            {
                throw new BeltaroException("Operação não confirmada pelo usuário.", statusCode: 412);
            }

            // This deletion runs before the remaining checks and before the transaction opens. A
            // later exception or the rollback further down therefore does not restore the deleted
            // rows.
            PecaSolicitadaModulo.DeletaPecaSolicitadaFechamentoOs(request.Empresa, request.Revenda, request.Contato);
            // The order is loaded in simplified form and cast with "as". SituacaoOS,
            // SituacaoFranquia, NroOS, Contato, Empresa and Revenda are read from it later.
            OfiOrdemServicoModel ordemServico = OrdemServicoModulo.ObterOrdemServicoSimplificado(request.Empresa, request.Revenda, request.NroOs) as OfiOrdemServicoModel;

            // Both branches return the same service columns. The Oracle text writes the optional
            // mechanic join with the (+) marker, while the other branch uses an ANSI left outer
            // join.
            if (base.DbContext.IsOracle())
            {
                #region INICIO SQL CARREGAMENTO LISTA SERVIÇOS 

                // The mechanic join is the only outer join, so a service line with no mechanic
                // still appears with a null Nome. The inner joins to OFI_SERVICO, OFI_MAODEOBRA,
                // OFI_TIPO_SERVICO and OFI_SOLICITACAO drop any line lacking a match.
                // ValDescontoReal subtracts the franchise discount, counted as 0 when null:
                // VAL_DESCONTO 50.00 with a null franchise gives 50.00, and with a franchise of
                // 20.00 gives 30.00. ConcatDes uses the labour short description only when
                // SOLICITACAO_SERV_PADRAO is 'S', and falls back to DESCRICAO when that
                // description is null.
                query = @"SELECT 
						SOS.EMPRESA Empresa,
						SOS.REVENDA Revenda,
						SOS.NRO_OS NroOs,
						SOS.NRO_LANCAMENTO NroLancamento,
						SOS.CONTATO Contato,
						SOS.NRO_SOLICITACAO NroSolicitacao,
						SOS.NRO_LANCAMENTO_SOL NroLancamentoSol,
						SOS.MECANICO Mecanico,
						SOS.SERVICO Servico,
						SOS.KIT Kit,
						SOS.CODIGO_TRIBUTACAO CodigoTributacao,
						SOS.TIPO_SERVICO TipoServico,
						SOS.DTA_REQUISICAO DtaRequisicao,
						SOS.NRO_REQUISICAO NroRequisicao,
						SOS.QUANTIDADE Quantidade,
						SOS.VAL_DESCONTO ValDesconto,
						SOS.PER_DESCONTO PerDesconto,
						SOS.VAL_SERVICO ValServico,
						SOS.VAL_SERVICO_IMP ValServicoImp,
						SOS.TIPO_DESCONTO TipoDesconto,
						SOS.TIPO_REQUISICAO TipoRequisicao,
						SOS.VAL_ISS_RETIDO ValIssRetido,
						SOS.SITUACAO Situacao,
						SOS.OBSERVACAO Observacao,
						SOS.DTA_INICIO_SERVICO DtaInicioServico,
						SOS.SIT_GARANTIA_GM SitGarantiaGm,
						SOS.NRO_PRODUTIVOS NroProdutivos,
						SOS.DESCRICAO Descricao,
					    SOS.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
						SOS.CONTATO_DES ContatoDes,
						SOS.NUMERO_NF_DESPESA NumeroNfDespesa,
						SOS.EMPRESA_NF_DESPESA EmpresaNfDespesa,
						SOS.REVENDA_NF_DESPESA RevendaNfDespesa,
						SOS.SERIE_NF_DESPESA SerieNfDespesa,
						SOS.TPTRANS_NF_DESPESA TptransNfDespesa,
						SOS.CONTADOR_NF_DESPESA ContadorNfDespesa,
						SOS.VAL_INSS_RETIDO ValInssRetido,
						SOS.VAL_BASE_PCC ValBasePcc,
						SOS.VAL_PIS_ST ValPisSt,
						SOS.VAL_COFINS_ST ValCofinsSt,
						SOS.VAL_CSLL ValCsll,
						SOS.VAL_DESCONTO_IRRF ValDescontoIrrf,
						SOS.OBS_MECANICO ObsMecanico,
						SOS.MAODEOBRA_PAF MaodeobraPaf,
						SOS.BASE_INSS BaseInss,
						SOS.VAL_BASE_ISSQN_RETIDO ValBaseIssqnRetido,
						SOS.CLAIM_NO_ILS ClaimNoIls,
						SOS.DAMAGE_CAUSING_ILS DamageCausingIls,
						SOS.VAL_BASE_PIS_ST ValBasePisSt,
						SOS.VAL_BASE_COFINS_ST ValBaseCofinsSt,
						SOS.COD_BARRAS CodBarras,
						SOS.NRO_REQUISICAO_SERV NroRequisicaoServ,
						SOS.ORDEM_NFSE_DESTE_SERVICO OrdemNfseDesteServico,
						SOS.CORRETIVO Corretivo,
						SOS.PREVENTIVO Preventivo,
						SOS.PACOTE_PPS PacotePps,
						SOS.PACOTE_ORIGINAL_PPS PacoteOriginalPps,
						SOS.BASE_DESCONTO_IRRF BaseDescontoIrrf,
						SOS.PCT_IRRF PctIrrf,
						SOS.DESC_CATEGORIA_IRRF DescCategoriaIrrf, 
                        SERV.MODELO_SERVICO ModeloServico, SERV.MAODEOBRA Maodeobra, SERV.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia, SERV.ADICIONAL_SERVICO AdicionalServico,
                        MO.DES_RESUMIDA DesResumida, TIPO.TIPO_SERVICO_OS TipoServicoOs, MEC.NOME Nome, SOL.NRO_ORCAMENTO NroOrcamento,
                        CAST((SOS.VAL_DESCONTO - COALESCE(SOS.VAL_DESCONTO_FRANQUIA,0)) AS NUMERIC (11,2)) ValDescontoReal, SOL.GAR_RECALL_LANRERIA GarRecallLanreria, SOL.SOLICITACAO_SERV_PADRAO SolicitacaoServPadrao, 
                        CASE 
                          WHEN SOL.SOLICITACAO_SERV_PADRAO = 'S' THEN 
                           COALESCE(MO.DES_RESUMIDA, SOS.DESCRICAO) 
                          ELSE 
                           SOS.DESCRICAO 
                        END ConcatDes, 
                        SOL.PSA_FF_TIPO PsaFfTipo
                   from OFI_SERVICO_OS SOS, OFI_SERVICO SERV, OFI_MAODEOBRA MO, OFI_TIPO_SERVICO TIPO, OFI_MECANICO MEC, OFI_SOLICITACAO SOL
                   where SOS.EMPRESA = :Empresa
                     and SOS.REVENDA = :Revenda
                     and SOS.NRO_OS  = :NroOs
                     and SERV.EMPRESA = SOS.EMPRESA
                     and SERV.SERVICO = SOS.SERVICO
                     and MO.EMPRESA   = SERV.EMPRESA
                     and MO.MAODEOBRA = SERV.MAODEOBRA
                     and TIPO.EMPRESA = SOS.EMPRESA
                     and TIPO.REVENDA = SOS.REVENDA
                     and TIPO.TIPO_SERVICO = SOS.TIPO_SERVICO
                     and SOL.EMPRESA  = SOS.EMPRESA
                     and SOL.REVENDA  = SOS.REVENDA
                     and SOL.CONTATO  = SOS.CONTATO
                     and SOL.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO
                     and MEC.EMPRESA(+) = SOS.EMPRESA
                     and MEC.REVENDA(+) = SOS.REVENDA
                     and MEC.MECANICO(+) = SOS.MECANICO
                   order by SOS.NRO_LANCAMENTO ";
                #endregion
            }
            else
            {
                #region INICIO SQL CARREGAMENTO LISTA SERVIÇOS

                // This is the same column list, filter and NRO_LANCAMENTO ordering as the Oracle
                // text. Only the mechanic join is written differently, placed in the FROM clause
                // before the comma-joined tables. Changes to the column list must be made in both
                // texts to keep the mapped model consistent.
                query = @"Select 
                        SOS.EMPRESA Empresa,
						SOS.REVENDA Revenda,
						SOS.NRO_OS NroOs,
						SOS.NRO_LANCAMENTO NroLancamento,
						SOS.CONTATO Contato,
						SOS.NRO_SOLICITACAO NroSolicitacao,
						SOS.NRO_LANCAMENTO_SOL NroLancamentoSol,
						SOS.MECANICO Mecanico,
						SOS.SERVICO Servico,
						SOS.KIT Kit,
						SOS.CODIGO_TRIBUTACAO CodigoTributacao,
						SOS.TIPO_SERVICO TipoServico,
						SOS.DTA_REQUISICAO DtaRequisicao,
						SOS.NRO_REQUISICAO NroRequisicao,
						SOS.QUANTIDADE Quantidade,
						SOS.VAL_DESCONTO ValDesconto,
						SOS.PER_DESCONTO PerDesconto,
						SOS.VAL_SERVICO ValServico,
						SOS.VAL_SERVICO_IMP ValServicoImp,
						SOS.TIPO_DESCONTO TipoDesconto,
						SOS.TIPO_REQUISICAO TipoRequisicao,
						SOS.VAL_ISS_RETIDO ValIssRetido,
						SOS.SITUACAO Situacao,
						SOS.OBSERVACAO Observacao,
						SOS.DTA_INICIO_SERVICO DtaInicioServico,
						SOS.SIT_GARANTIA_GM SitGarantiaGm,
						SOS.NRO_PRODUTIVOS NroProdutivos,
						SOS.DESCRICAO Descricao,
					    SOS.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
						SOS.CONTATO_DES ContatoDes,
						SOS.NUMERO_NF_DESPESA NumeroNfDespesa,
						SOS.EMPRESA_NF_DESPESA EmpresaNfDespesa,
						SOS.REVENDA_NF_DESPESA RevendaNfDespesa,
						SOS.SERIE_NF_DESPESA SerieNfDespesa,
						SOS.TPTRANS_NF_DESPESA TptransNfDespesa,
						SOS.CONTADOR_NF_DESPESA ContadorNfDespesa,
						SOS.VAL_INSS_RETIDO ValInssRetido,
						SOS.VAL_BASE_PCC ValBasePcc,
						SOS.VAL_PIS_ST ValPisSt,
						SOS.VAL_COFINS_ST ValCofinsSt,
						SOS.VAL_CSLL ValCsll,
						SOS.VAL_DESCONTO_IRRF ValDescontoIrrf,
						SOS.OBS_MECANICO ObsMecanico,
						SOS.MAODEOBRA_PAF MaodeobraPaf,
						SOS.BASE_INSS BaseInss,
						SOS.VAL_BASE_ISSQN_RETIDO ValBaseIssqnRetido,
						SOS.CLAIM_NO_ILS ClaimNoIls,
						SOS.DAMAGE_CAUSING_ILS DamageCausingIls,
						SOS.VAL_BASE_PIS_ST ValBasePisSt,
						SOS.VAL_BASE_COFINS_ST ValBaseCofinsSt,
						SOS.COD_BARRAS CodBarras,
						SOS.NRO_REQUISICAO_SERV NroRequisicaoServ,
						SOS.ORDEM_NFSE_DESTE_SERVICO OrdemNfseDesteServico,
						SOS.CORRETIVO Corretivo,
						SOS.PREVENTIVO Preventivo,
						SOS.PACOTE_PPS PacotePps,
						SOS.PACOTE_ORIGINAL_PPS PacoteOriginalPps,
						SOS.BASE_DESCONTO_IRRF BaseDescontoIrrf,
						SOS.PCT_IRRF PctIrrf,
						SOS.DESC_CATEGORIA_IRRF DescCategoriaIrrf, 
                         SERV.MODELO_SERVICO ModeloServico, SERV.MAODEOBRA Maodeobra, SERV.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia, SERV.ADICIONAL_SERVICO AdicionalServico,
                        MO.DES_RESUMIDA DesResumida, TIPO.TIPO_SERVICO_OS TipoServicoOs, MEC.NOME Nome, SOL.NRO_ORCAMENTO NroOrcamento,
                        CAST((SOS.VAL_DESCONTO - COALESCE(SOS.VAL_DESCONTO_FRANQUIA,0)) AS NUMERIC (11,2)) ValDescontoReal, SOL.GAR_RECALL_LANRERIA GarRecallLanreria, SOL.SOLICITACAO_SERV_PADRAO SolicitacaoServPadrao, 
                        CASE 
                          WHEN SOL.SOLICITACAO_SERV_PADRAO = 'S' THEN 
                           COALESCE(MO.DES_RESUMIDA, SOS.DESCRICAO) 
                          ELSE 
                           SOS.DESCRICAO 
                        END ConcatDes, 
                        SOL.PSA_FF_TIPO PsaFfTipo
                   from OFI_SERVICO_OS SOS left outer join OFI_MECANICO MEC
                     on MEC.EMPRESA   = SOS.EMPRESA
                    and MEC.REVENDA   = SOS.REVENDA
                    and MEC.MECANICO  = SOS.MECANICO,
                        OFI_SERVICO SERV, OFI_MAODEOBRA MO, OFI_TIPO_SERVICO TIPO, OFI_SOLICITACAO SOL
                   where SOS.EMPRESA = :Empresa
                     and SOS.REVENDA = :Revenda
                     and SOS.NRO_OS  = :NroOs
                     and SERV.EMPRESA = SOS.EMPRESA
                     and SERV.SERVICO = SOS.SERVICO
                     and MO.EMPRESA   = SERV.EMPRESA
                     and MO.MAODEOBRA = SERV.MAODEOBRA
                     and TIPO.EMPRESA = SOS.EMPRESA
                     and TIPO.REVENDA = SOS.REVENDA
                     and TIPO.TIPO_SERVICO = SOS.TIPO_SERVICO
                     and SOL.EMPRESA  = SOS.EMPRESA
                     and SOL.REVENDA  = SOS.REVENDA
                     and SOL.CONTATO  = SOS.CONTATO
                     and SOL.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO
                   order by SOS.NRO_LANCAMENTO ";
                #endregion FIM SQL CARREGAMENTO LISTA SERVIÇOS
            }
            // The anonymous object's property names match the :Empresa, :Revenda and :NroOs
            // placeholders. Each row maps to CarregaInfoServicoOsModel through the column aliases.
            result.ListaServicos = DbContext.ObterLista<CarregaInfoServicoOsModel>(query, new { Empresa = request.Empresa, Revenda = request.Revenda, NroOs = request.NroOs });


            // The parts SQL is assembled in up to three pieces: the base select list, optional
            // invoice columns, then the FROM/WHERE tail. The pieces must be appended in that
            // order, because the optional columns belong to the select list.
            if (base.DbContext.IsOracle())
            {
                #region INICIO SQL CARREGAMENTO LISTA PEÇAS ORACLE

                // In the Oracle text, Locacao joins the five location fields with || and single
                // spaces. The policy column is aliased PoliticaPreco here, while the other branch
                // aliases it PoliticaPrecoPeca.
                query = @"SELECT 
						PECAOS.EMPRESA Empresa,
						PECAOS.REVENDA Revenda,
						PECAOS.NRO_OS NroOs,
						PECAOS.NRO_LANCAMENTO NroLancamento,
						PECAOS.CONTATO Contato,
						PECAOS.NRO_SOLICITACAO NroSolicitacao,
						PECAOS.NRO_LANCAMENTO_SOL NroLancamentoSol,
						PECAOS.KIT Kit,
						PECAOS.ITEM_ESTOQUE ItemEstoque,
						PECAOS.CODIGO_TRIBUTACAO CodigoTributacao,
						PECAOS.MOTIVO Motivo,
						PECAOS.VENDEDOR Vendedor,
						PECAOS.MECANICO Mecanico,
						PECAOS.TIPO_SERVICO TipoServico,
						PECAOS.DTA_REQUISICAO DtaRequisicao,
						PECAOS.NRO_REQUISICAO NroRequisicao,
						PECAOS.QUANTIDADE Quantidade,
						PECAOS.VAL_DESCONTO ValDesconto,
						PECAOS.PER_DESCONTO PerDesconto,
						PECAOS.VAL_UNITARIO ValUnitario,
						PECAOS.VAL_UNITARIO_IMP ValUnitarioImp,
						PECAOS.TIPO_DESCONTO TipoDesconto,
					    PECAOS.TIPO_LANCAMENTO TipoLancamento,
						PECAOS.TIPO_ATENDIMENTO TipoAtendimento,
						PECAOS.LOCAL_DEVOLUCAO LocalDevolucao,
						PECAOS.QTD_DEVOLVIDA QtdDevolvida,
						PECAOS.SITUACAO Situacao,
						PECAOS.SIT_GARANTIA_GM SitGarantiaGm,
						PECAOS.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
						PECAOS.VAL_IPI ValIpi,
						PECAOS.PER_IPI PerIpi,
						PECAOS.CONTATO_NF_REMESSA ContatoNfRemessa,
						PECAOS.CONTATO_NF_RETORNO ContatoNfRetorno,
						PECAOS.SECAO_OFICINA SecaoOficina,
						PECAOS.VAL_BASE_GARANTIA ValBaseGarantia,
						PECAOS.VAL_ICMS_COMO_DESCONTO ValIcmsComoDesconto,
						PECAOS.BASE_ICMS_RETIDO BaseIcmsRetido,
						PECAOS.VALOR_ICMS_RETIDO ValorIcmsRetido,
						PECAOS.SOMA_ICMS_RETIDO SomaIcmsRetido,
						PECAOS.VAL_FRETE ValFrete,
						PECAOS.VAL_SEGURO ValSeguro,
						PECAOS.VAL_EMBALAGEM ValEmbalagem,
						PECAOS.VAL_ENCARGOS_FINANCEIROS ValEncargosFinanceiros,
						PECAOS.CALC_ICMS_RETIDO_SEM_SOMARNF CalcIcmsRetidoSemSomarnf,
						PECAOS.VAL_BASE_PCC ValBasePcc,
						PECAOS.VAL_PIS_ST ValPisSt,
						PECAOS.VAL_COFINS_ST ValCofinsSt,
						PECAOS.VAL_CSLL ValCsll,
						PECAOS.VAL_DESCONTO_IRRF ValDescontoIrrf,
						PECAOS.ITEM_ESTOQUE_PUB_PAF ItemEstoquePubPaf,
						PECAOS.CLAIM_NO_ILS ClaimNoIls,
						PECAOS.DAMAGE_CAUSING_ILS DamageCausingIls,
						PECAOS.PECA_EXTERNA_ILS PecaExternaIls,
						PECAOS.VAL_BASE_PIS_ST ValBasePisSt,
						PECAOS.VAL_BASE_COFINS_ST ValBaseCofinsSt,
						PECAOS.VAL_RETENCAO_PIS ValRetencaoPis,
						PECAOS.VAL_RETENCAO_COFINS ValRetencaoCofins,
						PECAOS.VAL_BC_FCP ValBcFcp,
						PECAOS.ALIQ_ICMS_COMB_POBRE AliqIcmsCombPobre,
						PECAOS.VAL_ICMS_COMB_POBREZA ValIcmsCombPobreza,
						PECAOS.VAL_BCFCP_ST ValBcfcpSt,
						PECAOS.ALIQ_FCP_ST AliqFcpSt,
						PECAOS.VAL_FCP_ST ValFcpSt,
						PECAOS.FRACIONA_AUTOPART_ATUAL FracionaAutopartAtual,
						PECAOS.ITEM_RECON ItemRecon,
						PECAOS.EMPRESA_REFERENCIAL_ARMAZ EmpresaReferencialArmaz,
						PECAOS.REVENDA_REFERENCIAL_ARMAZ RevendaReferencialArmaz,
						PECAOS.NOTA_FISCAL_REFERENCIAL_ARMAZ NotaFiscalReferencialArmaz,
						PECAOS.SERIE_REFERENCIAL_ARMAZ SerieReferencialArmaz,
						PECAOS.TRANSACAO_REFERENCIAL_ARMAZ TransacaoReferencialArmaz,
						PECAOS.CONTADOR_REFERENCIAL_ARMAZ ContadorReferencialArmaz,
						PECAOS.CONTATO_NF_DEVOLUCAO_TERCEIRO ContatoNfDevolucaoTerceiro,
						PECAOS.ORDEM_NFSE_DESTE_ITEM OrdemNfseDesteItem,
						PECAOS.DESCRICAO Descricao,
						PECAOS.APROVACAO Aprovacao,
						PECAOS.PACOTE_PPS PacotePps,
						PECAOS.PACOTE_ORIGINAL_PPS PacoteOriginalPps,
						PECAOS.BASE_DESCONTO_IRRF BaseDescontoIrrf,
						PECAOS.PCT_IRRF PctIrrf,
						PECAOS.DESC_CATEGORIA_IRRF DescCategoriaIrrf,
						PECAOS.INDTOT IndTot, 
                              IE.ITEM_ESTOQUE_PUB ItemEstoquePub, IE.DES_ITEM_ESTOQUE DesItemEstoque, TIPO.TIPO_SERVICO_OS TipoServicoOs, MEC.NOME Nome,
                              SOL.NRO_ORCAMENTO NroOrcamento, SOL.POLITICA_PRECO_PECA PoliticaPreco,
                              CAST((PECAOS.VAL_DESCONTO - COALESCE(PECAOS.VAL_DESCONTO_FRANQUIA,0)) AS NUMERIC (11,2)) ValDescontoReal,
                              (IR.LOCACAO_ZONA || ' ' || IR.LOCACAO_RUA || ' ' || IR.LOCACAO_ESTANTE || ' ' || IR.LOCACAO_PRATELEIRA || ' ' || IR.LOCACAO_NUMERO) Locacao,
                              SOL.GAR_RECALL_LANRERIA GarRecallLanreria, 
                              SOL.PSA_FF_TIPO PsaFfTipo ";
                // Only attendances of type "E" get the remittance and return invoice columns. For
                // any other type those four model values are left unfilled, and the query touches
                // FAT_MOVIMENTO_CAPA not at all.
                if (atendimento.TipoAtendimento == "E")
                {
                    // The remittance number and date use MIN, so several invoices for
                    // CONTATO_NF_REMESSA collapse to one value. The return pair reads the value
                    // directly, so it expects at most one invoice per CONTATO_NF_RETORNO. Each
                    // subquery gives null when nothing matches.
                    query += @", (SELECT MIN(NUMERO_NOTA_FISCAL) FROM FAT_MOVIMENTO_CAPA
                                WHERE EMPRESA = PECAOS.EMPRESA
                                  AND REVENDA = PECAOS.REVENDA
                                  AND CONTATO = PECAOS.CONTATO_NF_REMESSA) NroNfRemessa,
                              (SELECT MIN(DTA_ENTRADA_SAIDA) FROM FAT_MOVIMENTO_CAPA
                                WHERE EMPRESA = PECAOS.EMPRESA
                                  AND REVENDA = PECAOS.REVENDA
                                  AND CONTATO = PECAOS.CONTATO_NF_REMESSA) DtaNfRemessa,
                              (SELECT NUMERO_NOTA_FISCAL FROM FAT_MOVIMENTO_CAPA
                                WHERE EMPRESA = PECAOS.EMPRESA
                                  AND REVENDA = PECAOS.REVENDA
                                  AND CONTATO = PECAOS.CONTATO_NF_RETORNO) NroNfRetorno,
                              (SELECT DTA_ENTRADA_SAIDA FROM FAT_MOVIMENTO_CAPA
                                WHERE EMPRESA = PECAOS.EMPRESA
                                  AND REVENDA = PECAOS.REVENDA
                                  AND CONTATO = PECAOS.CONTATO_NF_RETORNO) DtaNfRetorno";
                }
                // The tail starts with a space so it does not run into the last select column. The
                // inner joins to PEC_ITEM_ESTOQUE and PEC_ITEM_REVENDA mean a part without an item
                // row for this dealer is left out of the list. The mechanic join stays optional
                // through (+).
                query += @" from OFI_PECA_OS PECAOS, PEC_ITEM_ESTOQUE IE, OFI_TIPO_SERVICO TIPO,
                              OFI_MECANICO MEC, PEC_ITEM_REVENDA IR, OFI_SOLICITACAO SOL
                        where PECAOS.EMPRESA    = :Empresa
                          and PECAOS.REVENDA    = :Revenda
                          and PECAOS.NRO_OS     = :NroOs
                          and IE.EMPRESA        = PECAOS.EMPRESA
                          and IE.ITEM_ESTOQUE   = PECAOS.ITEM_ESTOQUE
                          and IR.EMPRESA        = PECAOS.EMPRESA
                          and IR.REVENDA        = PECAOS.REVENDA
                          and IR.ITEM_ESTOQUE   = PECAOS.ITEM_ESTOQUE
                          and TIPO.EMPRESA      = PECAOS.EMPRESA
                          and TIPO.REVENDA      = PECAOS.REVENDA
                          and TIPO.TIPO_SERVICO = PECAOS.TIPO_SERVICO
                          and SOL.EMPRESA       = PECAOS.EMPRESA
                          and SOL.REVENDA       = PECAOS.REVENDA
                          and SOL.CONTATO       = PECAOS.CONTATO
                          and SOL.NRO_SOLICITACAO = PECAOS.NRO_SOLICITACAO
                          and MEC.EMPRESA  (+)  = PECAOS.EMPRESA
                          and MEC.REVENDA  (+)  = PECAOS.REVENDA
                          and MEC.MECANICO (+)  = PECAOS.MECANICO
                        order by PECAOS.NRO_LANCAMENTO ";
                #endregion INICIO SQL CARREGAMENTO LISTA PEÇAS ORACLE
            }
            else
            {
                #region INICIO SQL CARREGAMENTO LISTA PEÇAS
                // This select list has the same columns as the Oracle one. The location expression
                // is delegated to CNPUtils.SQLConcatCampos with the database type from ConexaoDat.
                // Rua, estante and numero are cast to char of length 2, 3 and 3, and the fields
                // are joined with quoted single spaces.
                query = @"SELECT 
						PECAOS.EMPRESA Empresa,
						PECAOS.REVENDA Revenda,
						PECAOS.NRO_OS NroOs,
						PECAOS.NRO_LANCAMENTO NroLancamento,
						PECAOS.CONTATO Contato,
						PECAOS.NRO_SOLICITACAO NroSolicitacao,
						PECAOS.NRO_LANCAMENTO_SOL NroLancamentoSol,
						PECAOS.KIT Kit,
						PECAOS.ITEM_ESTOQUE ItemEstoque,
						PECAOS.CODIGO_TRIBUTACAO CodigoTributacao,
						PECAOS.MOTIVO Motivo,
						PECAOS.VENDEDOR Vendedor,
						PECAOS.MECANICO Mecanico,
						PECAOS.TIPO_SERVICO TipoServico,
						PECAOS.DTA_REQUISICAO DtaRequisicao,
						PECAOS.NRO_REQUISICAO NroRequisicao,
						PECAOS.QUANTIDADE Quantidade,
						PECAOS.VAL_DESCONTO ValDesconto,
						PECAOS.PER_DESCONTO PerDesconto,
						PECAOS.VAL_UNITARIO ValUnitario,
						PECAOS.VAL_UNITARIO_IMP ValUnitarioImp,
						PECAOS.TIPO_DESCONTO TipoDesconto,
					    PECAOS.TIPO_LANCAMENTO TipoLancamento,
						PECAOS.TIPO_ATENDIMENTO TipoAtendimento,
						PECAOS.LOCAL_DEVOLUCAO LocalDevolucao,
						PECAOS.QTD_DEVOLVIDA QtdDevolvida,
						PECAOS.SITUACAO Situacao,
						PECAOS.SIT_GARANTIA_GM SitGarantiaGm,
						PECAOS.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
						PECAOS.VAL_IPI ValIpi,
						PECAOS.PER_IPI PerIpi,
						PECAOS.CONTATO_NF_REMESSA ContatoNfRemessa,
						PECAOS.CONTATO_NF_RETORNO ContatoNfRetorno,
						PECAOS.SECAO_OFICINA SecaoOficina,
						PECAOS.VAL_BASE_GARANTIA ValBaseGarantia,
						PECAOS.VAL_ICMS_COMO_DESCONTO ValIcmsComoDesconto,
						PECAOS.BASE_ICMS_RETIDO BaseIcmsRetido,
						PECAOS.VALOR_ICMS_RETIDO ValorIcmsRetido,
						PECAOS.SOMA_ICMS_RETIDO SomaIcmsRetido,
						PECAOS.VAL_FRETE ValFrete,
						PECAOS.VAL_SEGURO ValSeguro,
						PECAOS.VAL_EMBALAGEM ValEmbalagem,
						PECAOS.VAL_ENCARGOS_FINANCEIROS ValEncargosFinanceiros,
						PECAOS.CALC_ICMS_RETIDO_SEM_SOMARNF CalcIcmsRetidoSemSomarnf,
						PECAOS.VAL_BASE_PCC ValBasePcc,
						PECAOS.VAL_PIS_ST ValPisSt,
						PECAOS.VAL_COFINS_ST ValCofinsSt,
						PECAOS.VAL_CSLL ValCsll,
						PECAOS.VAL_DESCONTO_IRRF ValDescontoIrrf,
						PECAOS.ITEM_ESTOQUE_PUB_PAF ItemEstoquePubPaf,
						PECAOS.CLAIM_NO_ILS ClaimNoIls,
						PECAOS.DAMAGE_CAUSING_ILS DamageCausingIls,
						PECAOS.PECA_EXTERNA_ILS PecaExternaIls,
						PECAOS.VAL_BASE_PIS_ST ValBasePisSt,
						PECAOS.VAL_BASE_COFINS_ST ValBaseCofinsSt,
						PECAOS.VAL_RETENCAO_PIS ValRetencaoPis,
						PECAOS.VAL_RETENCAO_COFINS ValRetencaoCofins,
						PECAOS.VAL_BC_FCP ValBcFcp,
						PECAOS.ALIQ_ICMS_COMB_POBRE AliqIcmsCombPobre,
						PECAOS.VAL_ICMS_COMB_POBREZA ValIcmsCombPobreza,
						PECAOS.VAL_BCFCP_ST ValBcfcpSt,
						PECAOS.ALIQ_FCP_ST AliqFcpSt,
						PECAOS.VAL_FCP_ST ValFcpSt,
						PECAOS.FRACIONA_AUTOPART_ATUAL FracionaAutopartAtual,
						PECAOS.ITEM_RECON ItemRecon,
						PECAOS.EMPRESA_REFERENCIAL_ARMAZ EmpresaReferencialArmaz,
						PECAOS.REVENDA_REFERENCIAL_ARMAZ RevendaReferencialArmaz,
						PECAOS.NOTA_FISCAL_REFERENCIAL_ARMAZ NotaFiscalReferencialArmaz,
						PECAOS.SERIE_REFERENCIAL_ARMAZ SerieReferencialArmaz,
						PECAOS.TRANSACAO_REFERENCIAL_ARMAZ TransacaoReferencialArmaz,
						PECAOS.CONTADOR_REFERENCIAL_ARMAZ ContadorReferencialArmaz,
						PECAOS.CONTATO_NF_DEVOLUCAO_TERCEIRO ContatoNfDevolucaoTerceiro,
						PECAOS.ORDEM_NFSE_DESTE_ITEM OrdemNfseDesteItem,
						PECAOS.DESCRICAO Descricao,
						PECAOS.APROVACAO Aprovacao,
						PECAOS.PACOTE_PPS PacotePps,
						PECAOS.PACOTE_ORIGINAL_PPS PacoteOriginalPps,
						PECAOS.BASE_DESCONTO_IRRF BaseDescontoIrrf,
						PECAOS.PCT_IRRF PctIrrf,
						PECAOS.DESC_CATEGORIA_IRRF DescCategoriaIrrf,
						PECAOS.INDTOT IndTot, 
                              IE.ITEM_ESTOQUE_PUB ItemEstoquePub, IE.DES_ITEM_ESTOQUE DesItemEstoque, TIPO.TIPO_SERVICO_OS TipoServicoOs, MEC.NOME Nome,
                              CAST((PECAOS.VAL_DESCONTO - COALESCE(PECAOS.VAL_DESCONTO_FRANQUIA,0)) AS NUMERIC (11,2)) ValDescontoReal,
                              SOL.NRO_ORCAMENTO NroOrcamento, SOL.POLITICA_PRECO_PECA PoliticaPrecoPeca,
                              "
                              + CNPUtils.SQLConcatCampos(base.ConexaoDat.BancoDados, new string[] { "IR.LOCACAO_ZONA", "' '", "cast(IR.LOCACAO_RUA as char(2))", "' '", "cast(IR.LOCACAO_ESTANTE as char(3))", "' '", "IR.LOCACAO_PRATELEIRA", "' '", "cast(IR.LOCACAO_NUMERO as char(3))" })
                              + @" Locacao,
                              SOL.GAR_RECALL_LANRERIA GarRecallLanreria, 
                              SOL.PSA_FF_TIPO PsaFfTipo ";
                // This uses the same condition and subqueries as the Oracle branch. The trailing
                // space before the FROM tail keeps the appended text separated.
                if (atendimento.TipoAtendimento == "E")
                {
                    query += @", (SELECT MIN(NUMERO_NOTA_FISCAL) FROM FAT_MOVIMENTO_CAPA
                                WHERE EMPRESA = PECAOS.EMPRESA
                                  AND REVENDA = PECAOS.REVENDA
                                  AND CONTATO = PECAOS.CONTATO_NF_REMESSA) NroNfRemessa,
                              (SELECT MIN(DTA_ENTRADA_SAIDA) FROM FAT_MOVIMENTO_CAPA
                                WHERE EMPRESA = PECAOS.EMPRESA
                                  AND REVENDA = PECAOS.REVENDA
                                  AND CONTATO = PECAOS.CONTATO_NF_REMESSA) DtaNfRemessa,
                              (SELECT NUMERO_NOTA_FISCAL FROM FAT_MOVIMENTO_CAPA
                                WHERE EMPRESA = PECAOS.EMPRESA
                                  AND REVENDA = PECAOS.REVENDA
                                  AND CONTATO = PECAOS.CONTATO_NF_RETORNO) NroNfRetorno,
                              (SELECT DTA_ENTRADA_SAIDA FROM FAT_MOVIMENTO_CAPA
                                WHERE EMPRESA = PECAOS.EMPRESA
                                  AND REVENDA = PECAOS.REVENDA
                                  AND CONTATO = PECAOS.CONTATO_NF_RETORNO) DtaNfRetorno ";
                }
                // The mechanic left outer join is listed first and the remaining tables follow
                // after the comma. The inner-join filters and the NRO_LANCAMENTO ordering match
                // the Oracle tail.
                query += @" from OFI_PECA_OS PECAOS left outer join OFI_MECANICO MEC
                           on MEC.EMPRESA  = PECAOS.EMPRESA
                          and MEC.REVENDA  = PECAOS.REVENDA
                          and MEC.MECANICO = PECAOS.MECANICO,
                              PEC_ITEM_ESTOQUE IE, PEC_ITEM_REVENDA IR, OFI_TIPO_SERVICO TIPO, OFI_SOLICITACAO SOL
                        where PECAOS.EMPRESA  = :Empresa
                          and PECAOS.REVENDA  = :Revenda
                          and PECAOS.NRO_OS   = :NroOs
                          and IE.EMPRESA      = PECAOS.EMPRESA
                          and IE.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE
                          and IR.EMPRESA      = PECAOS.EMPRESA
                          and IR.REVENDA      = PECAOS.REVENDA
                          and IR.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE
                          and TIPO.EMPRESA    = PECAOS.EMPRESA
                          and TIPO.REVENDA    = PECAOS.REVENDA
                          and TIPO.TIPO_SERVICO = PECAOS.TIPO_SERVICO
                          and SOL.EMPRESA       = PECAOS.EMPRESA
                          and SOL.REVENDA       = PECAOS.REVENDA
                          and SOL.CONTATO       = PECAOS.CONTATO
                          and SOL.NRO_SOLICITACAO = PECAOS.NRO_SOLICITACAO
                        order by PECAOS.NRO_LANCAMENTO ";
                #endregion INICIO SQL CARREGAMENTO LISTA PEÇAS
            }

            // The same three parameters are bound again. Rows map to CarregaInfoPecasOsModel, so
            // the aliases in whichever query text ran must match its properties.
            result.ListaPecas = DbContext.ObterLista<CarregaInfoPecasOsModel>(query, new { Empresa = request.Empresa, Revenda = request.Revenda, NroOs = request.NroOs });

            // BloqFechaOsComProvidencia is read from the workshop parameters for this company and
            // dealer.
            var bloqFechaOsComProvidencia = new OfiParametroModulo().ObterRegistroOfiParametro(request.Empresa, request.Revenda).BloqFechaOsComProvidencia;
            // A null parameter stays null after conversion, and a null never equals the character
            // below, so the pending-parts block is off.
            int? bloqFechaOsComProvidenciaInt = bloqFechaOsComProvidencia != null ? (int)bloqFechaOsComProvidencia : default(int?);
            // The int value is compared with the character code of 'S'. The check applies only
            // when the stored value converts to that code.
            if (bloqFechaOsComProvidenciaInt == 'S')
            {
                // Any non-null return from the insufficient-balance lookup for the contact means
                // parts are still on order, and closing stops with status 412.
                if (PecaSolicitadaModulo.RetornaPecaSaldoInsuficiente(request.Empresa, request.Revenda, request.Contato) != null)
                {
                    throw new BeltaroException($"A O.S. possui peças pedidas. Não pode ser fechada.", statusCode: 412);
                }
            }

            // Any remaining part or service entry from this lookup for the contact blocks closing,
            // whatever the parameter above says.
            if (PecaSolicitadaModulo.ObterListaPecaServicoOs(request.Empresa, request.Revenda, request.Contato).IsAny())
            {
                throw new BeltaroException($"O.S. possui itens ou serviços não comprometidos.", statusCode: 412);
            }
            // The PAF-ECF change check runs only when the dealer is both in homologation and using
            // PAF-ECF. If either answer is false, the step is skipped.
            if (revenda.Homologacao(request.Empresa, request.Revenda) && revenda.UsaPAFECF(request.Empresa, request.Revenda))
            {
                var msg = "";
                ListaBotõesTelaManutencaoOrdemServico botoesTela = null;
                // VerificaSePodeAlterarOS fills botoesTela and msg through ref. When it refuses,
                // the method returns the partially filled result instead of throwing. The message
                // is appended to any existing alert text, and nothing has been written to the
                // order at this point.
                if (!OrdemServicoModulo.VerificaSePodeAlterarOS(ref botoesTela, ref msg, request.Empresa, request.Revenda, request.NroOs, request.Contato))
                {
                    result.Botoes = botoesTela;
                    result.MensagemAlerta += msg;
                    return result;
                }
            }

            // These flags record whether requested parts or services still lack an invoice. Either
            // one alone is enough to block closing further down.
            bool fechaos_peca = false;
            bool fechaos_servico = false;

            // For SituacaoOS 9 or 7, or 8 when the brand is "SCA", the method returns null without
            // an error. Callers must handle a null result, and the loaded lists are discarded in
            // this case.
            if (ordemServico.SituacaoOS == 9 ||
                ordemServico.SituacaoOS == 7 ||
                (marca == "SCA" && ordemServico.SituacaoOS == 8))
            {
                return null;
            }

            //Verificando se existe Franquias em aberto e emitidas
            if (ordemServico.SituacaoFranquia == 1 || ordemServico.SituacaoFranquia == 8)
            {
                // A SituacaoFranquia of 1 or 8 aborts with status 412 before any transaction
                // exists.
                throw new BeltaroException($"A Franquia não foi encerrada.", statusCode: 412);
            }

            // Any row returned for the order's item quantities sets the parts flag.
            if (new OfiPecaOSModulo().RetornaQuantidadeItemNroOs(request.Empresa, request.Revenda, request.NroOs).IsAny())
            {
                fechaos_peca = true;
            }

            // A true answer from ExisteServicoSemNf sets the services flag.
            if (new OfiServicoOSModulo().ExisteServicoSemNf(request.Empresa, request.Revenda, request.NroOs))
            {
                fechaos_servico = true;
            }

            // Both conditions share one message, so the error does not say which kind of item was
            // still open.
            if (fechaos_peca || fechaos_servico)
            {
                throw new BeltaroException($"A O.S. possui peças/serviços requisitados. Não pode ser fechada", statusCode: 412);
            }

            // The transaction is opened only after every check has passed. Each write below
            // receives this same handle, so they succeed or fail together.
            var transaction = base.DbContext.IniciaTransacao();
            // FechamentoOs performs the actual closing inside the transaction. Its boolean result
            // alone decides between commit and rollback.
            if (FechamentoOs(request.Empresa, request.Revenda, ordemServico.NroOS, transaction))
            {
                // The contact comes from the loaded order for the providence update, while the
                // providence lookup uses the contact from the request.
                var contato = ordemServico.Contato;
                // When no providence exists the lookup yields null, and the update then targets
                // providence number 1.
                var ultimaProvidencia = ProvidenciaModulo.ObtemMaximoProvidencia(request.Empresa, request.Revenda, request.Contato, transaction) ?? 1;
                // The requesting user is recorded on that latest providence within the same
                // transaction.
                ProvidenciaModulo.AtualizaUsuarioDesProvidencia(request.Empresa, request.Revenda, request.Usuario, contato, ultimaProvidencia, transaction);
                // The order's change date is updated with Empresa, Revenda and NroOS converted to
                // strings, as this helper's parameters require.
                new FuncoesGeraisOficinaModulo(DbContext).AtualizaDataAlteracaoOS(ordemServico.Empresa.ToString(), ordemServico.Revenda.ToString(), ordemServico.NroOS.ToString(), transaction);
                // Committing makes the closing, the providence update and the date change visible
                // together.
                DbContext.CommitTransaction(transaction);
            }
            else
            {
                // The rollback undoes only work done in this transaction. The exception that
                // follows reports status 412, and no success message is set.
                DbContext.RollbackTransaction(transaction);
                throw new BeltaroException($"Ordem de Serviço não foi encerrada. Erro no processo de encerramento.", statusCode: 412);
            }
            // The success message is set only after a commit. A normal return therefore always
            // carries both lists and this text.
            result.MensagemSucesso = "Ordem de Serviço encerrada";
            return result;
        }
        

    }
}
