/*
 * Loads the configuration and order data needed to close a workshop order into the shared
 * Parametros object, then derives the transaction code and tax flags from that data.
 * ObterParametros is the main entry point. It opens the connection when needed, resets Parametros
 * to empty models, and runs five loads concurrently, blocking until they finish. It then fills
 * missing Request client fields from the attendance row and loads client, legal-entity, tax and
 * user data. ObterImpostos calls ObterCodigoTransacao, which reads Parametros.Departamento,
 * OrdemServico and Oficina, so those loads must finish before the tax step.
 * ObterDadosOrdemProducao can also run with Parametros null, in which case it loads the order data
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Requests.CRM;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Results.Financeiro;
using MelveLin.DTO;
using MelveLin.DTO.Interfaces;
using MelveLin.Infra.Interfaces;
using MelveLin.Fabrica.Scania;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulos;
using MelveLin.Geral;
using MelveLin.Utils;
using System.Linq;
using Microsoft.AspNetCore.Http.Features;
using System.Data;
using MelveLin.DTO.Exceptions;
using MelveLin.Infra;
using MelveLin.Fabrica.Valvivia;
using System.Data.Common;
using MelveLin.Pecas.Modulos;
using MelveLin.Infra.Extensions;
using MelveLin.Financeiro.Modulos;
using MelveLin.Infra.Modulos;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Pecas.Compartilhado.Modulos;
using Microsoft.Extensions.Caching.Memory;
using System.ServiceModel.Security;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class ProcessaFechamentoOsModulo : BaseModulo, IProcessaFechamentoOsModulo
    {
        #region Obter parametros

        /// <summary>
        /// Joins the revenda row to its own client and to that client's delivery CEP to get
        /// CodMunicipio. All joins are implicit inner joins, so no row comes back when the
        /// revenda's client or CEP row is missing.
        /// </summary>
        private async Task ObterParametrosRevendaAsync()
        {
            string sql = @"select GER.EMPRESA as Empresa,
                                   GER.REVENDA as Revenda,
                                   GER.BASE_ISSQN_BRUTA as BaseIssqnBruta,
                                   FCP.COD_MUNICIPIO as CodMunicipio,
                                   GER.PCC_EMNOME_CLIENTE as PccEmnomeCliente,
                                   GER.EXIGE_REFER_CST_PIS_COFINS as ExigeReferCstPisCofins,
                                   GER.BLOQ_CLIENTE_OUTROS as BloqClienteOutros,
                                   GER.VAL_MINIMO_RETER_IRRF as ValMinimoReterIrrf,
                                   GER.TRIBUTA_PCC_VALOR_VENDA as TributaPccValorVenda,
                                   GER.USAR_PER_ACRESCIMO_PARTILHA as UsarPerAcrescimoPartilha,
                                   GER.IMPEDENFSE_NOME_REVENDA as ImpedenfseNomeRevenda,
                                   GER.COMO_CALCULAR_ICMS_COMO_DESC as ComoCalcularIcmsComoDesc,
                                   PCC_REGIME_CAIXA as PccRegimeCaixa,
                                   GER.RETER_PISCOFINS_ST_MONO_OP as ReterPiscofinsStMonoOp,
                                   GER.CONDICAO_ADIANTAMENTO_PAYHUB as CondicaoAdiantamentoPayhub,
                                   GER.ORIGEM_ADIANTAMENTO_PAYHUB as OrigemAdiantamentoPayhub,
                                   GER.BANCO_ADIANTAMENTO_PAYHUB as BancoAdiantamentoPayhub,
                                   GER.ICMSDESONERADO_NOVAFORMULA as IcmsdesoneradoNovaformula,
                                   GER.NAODESCONTAR_ICMSDESONERADO as NaodescontarIcmsdesonerado,
                                   GER.VERIFICA_MUNICIPIO as VerificaMunicipio,
                                   GER.CALCULAR_RETENCAO_ISSQN as CalcularRetencaoIssqn,
                                   GER.UF as Uf,
                                   GER.IPI_VENDA as IpiVenda,
                                   GER.PCT_PIS as PctPis,
                                   GER.PCT_COFINS as PctCofins,
                                   GER.USA_NFE UsaNfe,
                                   GER.IMPRIME_NFSERVICOS_OUTROFORM ImprimeNfservicosOutroform,
                                   GER.IMPNF_PECSERV_FORM_SEPARADO ImpnfPecservFormSeparado,
                                   GER.EMITIR_NFE_CONJUGADA EmitirNfeConjugada,
                                   GER.PERGUNTA_SEPARA_PECSERV PerguntaSeparaPecServ,
                                   GER.PCT_INSS PctInss,
                                   GER.PCT_CSLL PctCsll,
                                   GER.BASE_PCC_TPROD_ICMSST BasePccTprodIcmsSt,
                                   GER.PCT_PIS_ST PctPisSt,
                                   GER.PCT_COFINS_ST PctCofinsSt,
                                   GER.ISSQN_MINIMO_RETENCAO IssqnMinimoRetencao,
                                   GER.MARCA Marca,
						           GER.SEPARAR_NOTAS_PECAS_ST SepararNotasPecasSt
                             from  GER_REVENDA GER,
                                   FAT_CLIENTE FC,
                                   FAT_CEP FCP
                             where GER.EMPRESA = :Empresa
                               and GER.REVENDA = :Revenda
                               and FC.CLIENTE = GER.CLIENTE
                               and FCP.CEP = FC.CEP_ENTREGA ";

            // Replaces the empty model set in ObterParametros. This load runs alongside the other
            // four loads on the same DbContext and DbTransaction, and each of them assigns a
            // different Parametros property.
            Parametros.Revenda = await DbContext.ObterAsync<FechaOsParametrosRevendaModel>(sql,
                new { Empresa, Revenda }, DbTransaction);
        }

        /// <summary>
        /// Reads the attendance row for the current Contato. ObterParametros uses its client fields
        /// as defaults for the Request client values that the caller left null.
        /// </summary>
        private async Task ObterDadosOfiAtendimentoAsync()
        {
            string sql = @"select OA.EMPRESA as Empresa,
                                   OA.REVENDA as Revenda,
                                   OA.CONTATO as Contato,
                                   OA.CLIENTE_EMISSAO_NF as ClienteEmissaoNf,
                                   OA.CLIENTE_FATURAMENTO as ClienteFaturamento,
                                   OA.CLIENTE_EMISSAO_NF_S as ClienteEmissaoNfS,
                                   OA.CLIENTE_FATURAMENTO_S as ClienteFaturamentoS,
                                   OA.CHASSI as Chassi,
                                   OA.DEPARTAMENTO as Departamento 
                              from OFI_ATENDIMENTO OA
                             where OA.EMPRESA = :Empresa
                               and OA.REVENDA = :Revenda
                               and OA.CONTATO = :Contato ";

            Parametros.Atendimento = await DbContext.ObterAsync<FechaOsDadosOfiAtendimentoModel>(sql,
                new { Empresa, Revenda, Contato }, DbTransaction);
        }

        /// <summary>
        /// Loads the workshop settings for the revenda. The two coalesce calls turn null flags into
        /// 'N', so later checks against 'S' treat a missing setting as off.
        /// </summary>
        private async Task ObterOfiParametrosAsync()
        {
            string sql = @"select OP.CONDICAO_INDUSTRIALIZACAO as CondicaoIndustrializacao,
                                   OP.CONDICAO_IND_ENCOMENDA as CondicaoIndEncomenda,
                                   OP.CONDICAO_IND_OUTROS as CondicaoIndOutros,
                                   OP.TIPO_TRANS_OSINT as TipoTransOsint,
                                   OP.UTILIZA_CONTROLE_CATEGORIA_OS as UtilizaControleCategoriaOs,
                                   OP.TIPO_TRANSACAO_INT as TipoTransacaoInt,
                                   OP.TIPO_TRANSACAO_IND_PRO as TipoTransacaoIndPro,
                                   OP.TIPO_TRANSACAO_IND_ENC as TipoTransacaoIndEnc,
                                   OP.TIPO_TRANSACAO_IND_MON as TipoTransacaoIndMon,
                                   OP.TIPO_TRANSACAO_GAR as TipoTransacaoGar,
                                   OP.TIPO_TRANSACAO_EXT as TipoTransacaoExt,
                                   OP.TIPO_TRANSACAO_EXT_PECAS as TipoTransacaoExtPecas,
                                   OP.TIPO_TRANSACAO_GAR_PECAS as TipoTransacaoGarPecas,
                                   OP.DESCONTO_CFE_GRUPO as DescontoCfeGrupo,
                                   OP.VERIFICA_CLIENTE_FAT_ALTERADO as VerificaClienteFatAlterado,
                                   OP.INF_MOTIVO_CANCEL_SOLIC as InfMotivoCancelSolic,
                                   OP.OBRIGA_INFORMAR_DRG as ObrigaInformarDrg,
                                   OP.OBRIGA_PREENCHER_OBSERVACAO_OS as ObrigaPreencherObservacaoOs,
                                   OP.AUTORIZAR_ENCERRAR_OS_EXT as AutorizarEncerrarOsExt,
                                   OP.AUTORIZAR_ENCERRAR_OS_INT as AutorizarEncerrarOsInt,
                                   OP.AUTORIZAR_ENCERRAR_OS_GAR as AutorizarEncerrarOsGar,
                                   OP.AUTORIZAR_ENCERRAR_OS_REV as AutorizarEncerrarOsRev,
                                   OP.CONSISTE_APROVACAO_CONDPAGTO as ConsisteAprovacaoCondpagto,
                                   OP.DEPTO_INTERNA_DEBITO as DeptoInternaDebito,
                                   OP.VAL_SERV_INTERNA_DEBITO as ValServInternaDebito,
                                   OP.IMP_NF_VEICULOS_OS as ImpNfVeiculosOs,
                                   OP.IMP_NF_VEICULOS_OS_PJ as ImpNfVeiculosOsPj,
                                   OP.NF_VEICULOS_OS_SAIDA_PJ as NfVeiculosOsSaidaPj,
                                   OP.NF_VEICULOS_OS_SAIDA_PF as NfVeiculosOsSaidaPf,
                                   OP.SERVICO_PATIO as ServicoPatio,
                                   OP.SERVICO_NF_FRANQUIA as ServicoNfFranquia,
                                   OP.FRANQUIA_DESCR_LIVRE as FranquiaDescrLivre,
                                   OP.ITEM_ESTOQUE_FRANQUIA as ItemEstoqueFranquia,
                                   OP.BLOQ_FECHA_OS_COM_PROVIDENCIA as BloqFechaOsComProvidencia,
                                   OP.CONSISTE_DEPTO_DEBITO_INTERNO as ConsisteDeptoDebitoInterno,
                                   OP.UTILIZA_APROV_DEBITO_INTERNO as UtilizaAprovDebitoInterno,
                                   OP.APONTAR_SERVICO_QTD_ZERADA as ApontarServicoQtdZerada,
                                   OP.EMITIR_NFDESCLIVR_GARANTIA as EmitirNfdesclivrGarantia,
                                   OP.NF_GARANTIA_SEPARADA as NfGarantiaSeparada,
                                   OP.APONTAMENTO_MECANICO as ApontamentoMecanico,
                                   OP.APROVAR_DESCONTO_VENDA_PRAZO as AprovarDescontoVendaPrazo,
                                   OP.SEL_CONDICAOPAG_REVISAO as SelCondicaopagRevisao,
                                   OP.CLIENTE_OS_INTERNA as ClienteOsInterna,
                                   OP.BLOQUEAR_SEM_ORCAMENTO as BloquearSemOrcamento,
                                   OP.CONFIRMAR_KM as ConfirmarKm,
                                   OP.SEPARAR_ITENS_REVISAO as SepararItensRevisao,
                                   OP.TIPO_SERVICO_OSINT as TipoServicoOsint,
                                   OP.PERMITE_NEGOCIAR_INT as PermiteNegociarInt,
                                   OP.PERMITE_NEGOCIAR_EXT as PermiteNegociarExt,
                                   OP.PERMITE_NEGOCIAR_GAR as PermiteNegociarGar,
                                   OP.PERMITE_NEGOCIAR_REV as PermiteNegociarRev,
                                   OP.BLOQUEAR_OS_ZERADA as BloquearOsZerada,
                                   OP.NF_SEGURO_CLIENTE as NfSeguroCliente,
                                   OP.UTILIZA_CLIENTE_OS_NA_FRANQUIA as UtilizaClienteOsNaFranquia,
                                   OP.RETER_ISSQN_OS_EXTERNA as ReterIssqnOsExterna,
                                   coalesce(OP.CALCULAR_FRANQUIA_DESCONTO, 'N') as CalcularFranquiaDesconto,
                                   coalesce(OP.AUTOSHOP_APROVACAO_PECA, 'N') as AutoshopAprovacaoPeca,
                                   OP.CONDICAO_NAO_NEGOCIAVEL CondicaoNaoNegociavel,
                                   OP.CONDICAO_NAO_NEGOCIAVEL_REV CondicaoNaoNegociavelRev
                              from OFI_PARAMETRO OP
                             where OP.EMPRESA = :Empresa
                               and OP.REVENDA = :Revenda ";

            Parametros.Oficina = await DbContext.ObterAsync<FechaOsOfiParametroModel>(sql,
                new { Empresa, Revenda }, DbTransaction);
        }

        /// <summary>
        /// Chooses the transaction code through a precedence chain that depends on TipoServicoOs.
        /// When every source in the chain is empty, it falls back to PEC_PARAMETRO. Its result
        /// feeds ObterDadosFatTipoTransacao inside ObterImpostos.
        /// </summary>
        private string ObterCodigoTransacao()
        {
            string tipoTransacao = "";
            // The department's transaction is looked up once and reused in every branch below. It
            // is null only when Parametros.Departamento is null, and null counts as empty in the
            // IsNullOrEmpty checks.
            string departamentoTransacao = Parametros.Departamento == null
                ? null
                : GerDepartamentoModulo.RetornaTipoTransacaoDepartamento(Empresa, Revenda, Parametros.Departamento.Departamento);

            switch (TipoServicoOs)
            {
                // Order of precedence is the department transaction, then the order's
                // TransacaoGarantia, then the workshop TipoTransacaoGar. When all three are empty,
                // tipoTransacao stays "" and the PEC fallback at the end applies.
                case 'G':
                    if (!string.IsNullOrEmpty(departamentoTransacao))
                        tipoTransacao = departamentoTransacao;
                    else if (!string.IsNullOrEmpty(Parametros.OrdemServico.TransacaoGarantia))
                        tipoTransacao = Parametros.OrdemServico.TransacaoGarantia;
                    else if (!string.IsNullOrEmpty(Parametros.Oficina.TipoTransacaoGar))
                        tipoTransacao = Parametros.Oficina.TipoTransacaoGar;
                    break;

                // There are three mutually exclusive paths: NfveiculoOsint 'S', then category
                // control, then the general path. The first path takes TipoTransOsint even when it
                // is empty, leaving only the PEC fallback.
                case 'I':
                    if (Parametros.OrdemServico.NfveiculoOsint == 'S')
                    {
                        tipoTransacao = Parametros.Oficina.TipoTransOsint;
                    }
                    else if (Parametros.Oficina.UtilizaControleCategoriaOs == 'S')
                    {
                        // Uses the category's internal transaction first. When that is empty, the
                        // department transaction is used, then the workshop default.
                        tipoTransacao = BuscaTransacaoCatOS();
                        if (string.IsNullOrEmpty(tipoTransacao))
                        {
                            if (!string.IsNullOrEmpty(departamentoTransacao))
                                tipoTransacao = departamentoTransacao;
                            else
                                tipoTransacao = Parametros.Oficina.TipoTransacaoInt;
                        }
                    }
                    else
                    {
                        // Each step below overrides the previous one, so the last non-empty source
                        // wins. The order is: the order's or the workshop's internal transaction,
                        // then the department, then the production-order data.
                        if (!string.IsNullOrEmpty(Parametros.OrdemServico.TransacaoInterna))
                            tipoTransacao = Parametros.OrdemServico.TransacaoInterna;
                        else
                            tipoTransacao = Parametros.Oficina.TipoTransacaoInt;

                        if (!string.IsNullOrEmpty(departamentoTransacao))
                            tipoTransacao = departamentoTransacao;

                        // Besides returning data, this call rewrites the PossuiServicoInterno
                        // field through ref. Each transaction lookup for an 'I' order on this path
                        // therefore also refreshes that field.
                        var ordemProducao = ObterDadosOrdemProducao(Empresa, Revenda, NroOs, TipoServicoOs, ref PossuiServicoInterno);

                        // A non-empty TransacaoPadraoInd overrides everything else. Otherwise the
                        // type maps "1", "2" and "3" to the workshop's TipoTransacaoIndPro,
                        // TipoTransacaoIndEnc and TipoTransacaoIndMon. Any other value, or an
                        // empty mapped setting, keeps the earlier choice.
                        if (!string.IsNullOrEmpty(ordemProducao.TipoIndustrializacao))
                        {
                            if (!string.IsNullOrEmpty(ordemProducao.TransacaoPadraoInd))
                            {
                                tipoTransacao = ordemProducao.TransacaoPadraoInd;
                            }
                            else
                            {
                                // For a non-production order, TransacaoPadraoInd is never set by
                                // ObterDadosOrdemProducao. In that case only the category's type
                                // reaches this switch.
                                switch (ordemProducao.TipoIndustrializacao)
                                {
                                    case "1":
                                        if (!string.IsNullOrEmpty(Parametros.Oficina.TipoTransacaoIndPro))
                                            tipoTransacao = Parametros.Oficina.TipoTransacaoIndPro;
                                        break;
                                    case "2":
                                        if (!string.IsNullOrEmpty(Parametros.Oficina.TipoTransacaoIndEnc))
                                            tipoTransacao = Parametros.Oficina.TipoTransacaoIndEnc;
                                        break;
                                    case "3":
                                        if (!string.IsNullOrEmpty(Parametros.Oficina.TipoTransacaoIndMon))
                                            tipoTransacao = Parametros.Oficina.TipoTransacaoIndMon;
                                        break;
                                }
                            }
                        }
                    }
                    break;

                // Starts from the workshop TipoTransacaoExt. A non-empty department transaction
                // replaces it; otherwise a non-empty order TransacaoExterna does.
                case 'E':
                    tipoTransacao = Parametros.Oficina.TipoTransacaoExt;

                    if (!string.IsNullOrEmpty(departamentoTransacao))
                        tipoTransacao = departamentoTransacao;
                    else if (!string.IsNullOrEmpty(Parametros.OrdemServico.TransacaoExterna))
                        tipoTransacao = Parametros.OrdemServico.TransacaoExterna;
                    break;

                // Uses the same chain as 'G': department, then the order's TransacaoGarantia, then
                // the workshop TipoTransacaoGar.
                case 'C':
                    if (!string.IsNullOrEmpty(departamentoTransacao))
                        tipoTransacao = departamentoTransacao;
                    else if (!string.IsNullOrEmpty(Parametros.OrdemServico.TransacaoGarantia))
                        tipoTransacao = Parametros.OrdemServico.TransacaoGarantia;
                    else if (!string.IsNullOrEmpty(Parametros.Oficina.TipoTransacaoGar))
                        tipoTransacao = Parametros.Oficina.TipoTransacaoGar;
                    break;

                // Covers every other TipoServicoOs. It follows the 'E' pattern but uses the
                // order's TransacaoRevisao as the second source.
                default:
                    tipoTransacao = Parametros.Oficina.TipoTransacaoExt;

                    if (!string.IsNullOrEmpty(departamentoTransacao))
                        tipoTransacao = departamentoTransacao;
                    else if (!string.IsNullOrEmpty(Parametros.OrdemServico.TransacaoRevisao))
                        tipoTransacao = Parametros.OrdemServico.TransacaoRevisao;
                    break;
            }

            // This fallback runs a fresh PEC_PARAMETRO query each time it is reached. Of that row,
            // only TipoTransacao is used.
            if (string.IsNullOrEmpty(tipoTransacao))
            {
                tipoTransacao = ObterPecParametros().TipoTransacao;
            }

            return tipoTransacao;
        }

        /// <summary>
        /// Returns the internal transaction of the order's category, keyed on
        /// Parametros.OrdemServico.CategoriaOs. A null or empty result makes the caller fall back
        /// to the department or the workshop default.
        /// </summary>
        private string BuscaTransacaoCatOS()
        {
            string sql = @"select TRANSACAO_CATEGORIA_OS_INT
                              from OFI_CATEGORIA_OS
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CATEGORIA_OS = :CategoriaOs ";

            return DbContext.ExecuteScalar<string>(sql,
                new { Empresa, Revenda, CategoriaOs = Parametros.OrdemServico.CategoriaOs }, DbTransaction);
        }

        /// <summary>
        /// Uses inner joins to contact, client, client category and order category, so the order
        /// row comes back only when all four related rows exist. ValFranquia is the franchise minus
        /// its discount, with nulls read as zero. For example, 500 and null give 500, and 500 and
        /// 100 give 400. Keys are passed in as arguments so ObterDadosOrdemProducao can load any
        /// order.
        /// </summary>
        private async Task ObterDadosOfiOrdemServicoFechamentoAsync(int empresa, int revenda, int nroOs)
        {
            string sql = @"select OOS.EMPRESA as Empresa,
                                   OOS.REVENDA as Revenda,
                                   OOS.NRO_OS as NroOs,
                                   OOS.CONTATO as Contato,
                                   OOS.NFVEICULO_OSINT as NfveiculoOsint,
                                   OOS.CATEGORIA_OS as CategoriaOs,
                                   OOS.TRANSACAO_GARANTIA as TransacaoGarantia,
                                   OOS.TRANSACAO_INTERNA as TransacaoInterna,
                                   OOS.TRANSACAO_EXTERNA as TransacaoExterna,
                                   OOS.TRANSACAO_REVISAO as TransacaoRevisao,
                                   OOS.ORDEM_PRODUCAO as OrdemProducao,
                                   FCC.CONSUMIDOR_FINAL as ConsumidorFinal,
                                   coalesce(OOS.VAL_FRANQUIA,0) - coalesce(OOS.DESCONTO_FRANQUIA,0) ValFranquia,
                                   coalesce(OOS.VAL_FRANQUIA_PECAS,0) ValFranquiaPecas,
                                   coalesce(OOS.VAL_FRANQUIA_SERVICOS,0) ValFranquiaServicos,
                                   OCO.SERVICO_FEITO_FORA_REVENDA ServicoFeitoForaRevenda
                              from OFI_ORDEM_SERVICO OOS
                             inner join CAC_CONTATO CC on (CC.EMPRESA = OOS.EMPRESA and CC.REVENDA = OOS.REVENDA and CC.CONTATO = OOS.CONTATO)
                             inner join FAT_CLIENTE FCL on (FCL.CLIENTE = CC.CLIENTE)
                             inner join FAT_CATEGORIA_CLIENTE FCC on (FCC.CATEGORIA = FCL.CATEGORIA) 
                             inner join OFI_CATEGORIA_OS OCO on (OOS.EMPRESA = OCO.EMPRESA and OOS.REVENDA = OCO.REVENDA and OOS.CATEGORIA_OS = OCO.CATEGORIA_OS)
                             where OOS.EMPRESA = :Empresa
                               and OOS.REVENDA = :Revenda
                               and OOS.NRO_OS = :NroOs ";

            // Overwrites whatever order model Parametros held before, including the empty one set
            // when ProcessaSolicitados is true. That matters when the method is reached again
            // through ObterDadosOrdemProducao.
            Parametros.OrdemServico = await DbContext.ObterAsync<FechaOsOfiOrdemServicoModel>(
                sql,
                new { Empresa = empresa, Revenda = revenda, NroOs = nroOs },
                DbTransaction);
        }

        /// <summary>
        /// Reports whether the order is a production order, its default industrialization
        /// transaction, payment condition and type, and whether services print on the invoice. It
        /// also sets possuiServicoInterno. Both ObterCodigoTransacao and ObterImpostos call it, and
        /// so can outside callers.
        /// </summary>
        public FechaOsOrdemProducaoModel ObterDadosOrdemProducao(int empresa, int revenda, int nroOs, char tipoServicoOs, ref bool possuiServicoInterno)
        {
            FechaOsOrdemProducaoModel retorna = new FechaOsOrdemProducaoModel { OrdemProducao = false, ImprimeServicoNF = false };

            // Lets the method run before ObterParametros. It creates a bare model and loads only
            // the order data, blocking on the async load.
            if (Parametros == null)
            {
                Parametros = new FechaOsParametrosModel();

                ObterDadosOfiOrdemServicoFechamentoAsync(empresa, revenda, nroOs).Wait();
            }

            // OrdemProducao is nullable, and a missing value reads as '\0', which takes the
            // non-production path.
            if (Parametros.OrdemServico.OrdemProducao.GetValueOrDefault() == 'S')
            {
                retorna.OrdemProducao = true;
                // The payment condition and the industrialization type are both keyed on the
                // transaction found for the order, so an empty transaction here feeds into both
                // lookups.
                retorna.TransacaoPadraoInd = ofiIndustrializacaoModulo.BuscaTransacaoPorOP(empresa, revenda, nroOs, DbTransaction);
                retorna.CondicaoPadraoInd = ofiIndRefModulo.BuscaCondicaoPagto(empresa, revenda, retorna.TransacaoPadraoInd, DbTransaction);
                int? TipoIndustrializacao = ofiIndRefModulo.BuscaTipoIndustrializacao(empresa, revenda, retorna.TransacaoPadraoInd, DbTransaction);
                // Converts the int type to a string so it matches the "1", "2" and "3" cases in
                // ObterCodigoTransacao. A null type becomes "", which skips the industrialization
                // block there.
                retorna.TipoIndustrializacao = TipoIndustrializacao == null ? "" : TipoIndustrializacao.ToString();
                // Every production order prints services on the invoice, even when no
                // industrialization type was found.
                retorna.ImprimeServicoNF = true;
            }

            // For other orders, the industrialization type comes from the order's category. Any
            // non-empty value turns on invoice printing of services.
            if (!retorna.OrdemProducao)
            {
                string sql = @"Select OCT.TIPO_INDUSTRIALIZACAO
                                 from OFI_ORDEM_SERVICO OOS,
                                      OFI_CATEGORIA_OS OCT
                                where OOS.EMPRESA = :Empresa
                                  and OOS.REVENDA = :Revenda
                                  and OOS.NRO_OS  = :NroOs
                                  and OCT.EMPRESA = OOS.EMPRESA
                                  and OCT.REVENDA = OOS.REVENDA
                                  and OCT.CATEGORIA_OS = OOS.CATEGORIA_OS ";

                retorna.TipoIndustrializacao = DbContext.ObterScalar<string>(
                    sql,
                    new { Empresa = empresa, Revenda = revenda, NroOs = nroOs },
                    DbTransaction);

                if (!string.IsNullOrEmpty(retorna.TipoIndustrializacao))
                {
                    retorna.ImprimeServicoNF = true;
                }
            }

            // Only 'I' orders can have internal service. For example, an 'I' order with no
            // production order and no category type gives true, while any 'E' order gives false.
            possuiServicoInterno = tipoServicoOs == 'I' && !retorna.ImprimeServicoNF;

            return retorna;
        }

        /// <summary>
        /// A synchronous lookup of the parts parameters. In this file it is used only for the
        /// TipoTransacao fallback.
        /// </summary>
        private FechaOsPecParametroModel ObterPecParametros()
        {
            string sql = @"select EMPRESA as Empresa,
                                  REVENDA as Revenda,
                                  TIPO_TRANSACAO as TipoTransacao,
                                  RENTABILIDADE as Rentabilidade,
                                  RENTABILIDADE_ATACADO as RentabilidadeAtacado,
                                  CALCULO_RENTABILIDADE as CalculoRentabilidade
                             from PEC_PARAMETRO
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda ";

            return DbContext.Obter<FechaOsPecParametroModel>(sql,
                new { Empresa, Revenda }, DbTransaction);
        }

        /// <summary>
        /// Fills Parametros and completes Request for the current Empresa, Revenda, NroOs and
        /// Contato. When ProcessaSolicitados is true, the loaded order data is discarded before the
        /// tax step.
        /// </summary>
        private void ObterParametros(bool ProcessaSolicitados = false)
        {
            bool fecharConexao = false;

            // Opens the connection only when there is no transaction and it is closed, and records
            // that fact so only a connection opened here gets closed. A connection the caller left
            // open stays open.
            if (DbTransaction == null && ((IEFUnitOfWork)DbContext).GetDbConnection().State == ConnectionState.Closed)
            {
                fecharConexao = true;
                ((IEFUnitOfWork)DbContext).GetDbConnection().Open();
            }

            // Every sub-model starts as an empty instance. The concurrent loads replace five of
            // them, and the steps after the loads replace the remaining four client, legal-entity,
            // tax and user models.
            Parametros = new FechaOsParametrosModel();
            Parametros.Revenda = new FechaOsParametrosRevendaModel();
            Parametros.Oficina = new FechaOsOfiParametroModel();
            Parametros.OrdemServico = new FechaOsOfiOrdemServicoModel();
            Parametros.Departamento = new FechaOsParametroDepartamentoModel();
            Parametros.Cliente = new FechaOsDadosClienteNfModel();
            Parametros.PessoaJuridicaNf = new FechaOsDadosPessoaJuridicaModel();
            Parametros.PessoaJuridicaNfSer = new FechaOsDadosPessoaJuridicaModel();
            Parametros.Impostos = new FechaOsDadosImpostosModel();
            Parametros.Atendimento = new FechaOsDadosOfiAtendimentoModel();
            Parametros.UsuarioRevenda = new GerUsuarioRevenda();

            // The five loads run concurrently and Wait blocks until all finish. Wait wraps any
            // failure in an AggregateException. Each load writes a different property, so they do
            // not overwrite one another.
            Task.WhenAll(new List<Task>{
                ObterParametrosRevendaAsync(),
                ObterOfiParametrosAsync(),
                ObterDadosOfiOrdemServicoFechamentoAsync(Empresa, Revenda, NroOs),
                ObterParametroDepartamentoAsync(),
                ObterDadosOfiAtendimentoAsync()
            }).Wait();

            // Closes only a connection this method opened. The client, tax and user lookups below
            // run after this point.
            if (fecharConexao)
            {
                ((IEFUnitOfWork)DbContext).GetDbConnection().Close();
            }

            // Replacing the order model with an empty one means ObterCodigoTransacao sees null
            // order transactions and default flags. It then falls through to department and
            // workshop values, and ObterDadosOrdemProducao takes the non-production path.
            if (ProcessaSolicitados)
            {
                Parametros.OrdemServico = new FechaOsOfiOrdemServicoModel();
            }

            // Request values always win, and attendance values fill in only when they are null.
            // ClienteNf is resolved first because ClienteNfSer falls back to it.
            Request.ClienteNf = Request.ClienteNf ?? Parametros.Atendimento.ClienteEmissaoNf;
            Request.ClienteFaturamento = Request.ClienteFaturamento ?? Parametros.Atendimento.ClienteFaturamento;
            // Fallback order is the request value, then the attendance's service client if it is
            // above zero, then the resolved ClienteNf, or 0 when that is null. For example, null,
            // 0 and 123 give 123.
            Request.ClienteNfSer = Request.ClienteNfSer
                ?? (Parametros.Atendimento.ClienteEmissaoNfS > 0 ? Parametros.Atendimento.ClienteEmissaoNfS : Request.ClienteNf.GetValueOrDefault());
            Request.ClienteFaturamentoServico = Request.ClienteFaturamentoServico ?? Parametros.Atendimento.ClienteFaturamentoS;
            // When the caller gave no value, conditional discount defaults to true exactly when
            // the revenda's BaseIssqnBruta is "S".
            Request.DescontoCondicional = Request.DescontoCondicional ?? Parametros.Revenda.BaseIssqnBruta == "S";

            // Parametros.Cliente must be loaded before ObterImpostos, which reads
            // Cliente.IsentarIss. An empty legal-entity model replaces a null lookup result, so
            // later readers can dereference both.
            Parametros.Cliente = ObterDadosClienteNf(Empresa, ClienteNf, ClienteNfSer);
            Parametros.PessoaJuridicaNf = ObterDadosPessoaJuridica(ClienteNf) ?? new FechaOsDadosPessoaJuridicaModel();
            Parametros.PessoaJuridicaNfSer = ObterDadosPessoaJuridica(ClienteNfSer) ?? new FechaOsDadosPessoaJuridicaModel();
            // This runs after all order, workshop, department and client data is in place, because
            // transaction selection and ISS rules read all of it.
            Parametros.Impostos = ObterImpostos();
            Parametros.UsuarioRevenda = usuariosModulo.ObterUsuarioRevenda(Empresa, Revenda, (int)Usuario);

            // Attendance data is used only when the caller gave neither the flag nor a non-zero
            // motive. If either was supplied, both Request values are kept as they are.
            if (!Request.DescontarValorICMSDesoneradoNota.HasValue && Request.MotivoDesoneracao.GetValueOrDefault() == 0)
            {
                var informacoesAdic = informacoesAdicionais.AtendimentoDadosIcmsDesonerado(Empresa, Revenda, Contato, TipoServicoOsString);
                Request.DescontarValorICMSDesoneradoNota = informacoesAdic.DescontarValorICMSDesoneradoNota;
                Request.MotivoDesoneracao = informacoesAdic.MotivoDesoneracao;
            }
        }

        /// <summary>
        /// Builds the tax flags. IncideIssRetido starts from the client's IsentarIss, and the rules
        /// below can only switch it to 'N', never back, so any single rule disables retention. The
        /// transaction is resolved through ObterCodigoTransacao.
        /// </summary>
        private FechaOsDadosImpostosModel ObterImpostos()
        {
            FechaOsDadosImpostosModel retorno = new FechaOsDadosImpostosModel
            {
                FatTipoTransacao = this.ObterDadosFatTipoTransacao(ObterCodigoTransacao()),
                IncideIssRetido = Parametros.Cliente.IsentarIss,
                CalculaPisCofins = false,
                IsentarPisCofinsPecas = false,
                ExcluirICMSBasePisCofins = false,
            };

            // Compares the two VerificarCEP results for the service client, which differ only in
            // the last argument. When they disagree, ISS retention is dropped.
            if (Parametros.Revenda.VerificaMunicipio == 'S' && retorno.IncideIssRetido == 'S')
            {
                int cepNfService = this.VerificarCEP(Empresa, Revenda, ClienteNfSer, false);
                int cepNfService2 = this.VerificarCEP(Empresa, Revenda, ClienteNfSer, true);

                if (cepNfService != cepNfService2)
                {
                    retorno.IncideIssRetido = 'N';
                }
            }

            // Runs the production-order lookup again; ObterCodigoTransacao also runs it for some
            // 'I' orders. The lookup's queries run again and PossuiServicoInterno is reset.
            var ordemProducao = ObterDadosOrdemProducao(Empresa, Revenda, NroOs, TipoServicoOs, ref PossuiServicoInterno);

            // Internal orders without invoice-printed services never retain ISS. This matches the
            // rule that sets PossuiServicoInterno.
            if (TipoServicoOs == 'I' && !ordemProducao.ImprimeServicoNF)
            {
                retorno.IncideIssRetido = 'N';
            }

            // A revenda-wide 'N' turns off retention for every order, whatever the client or
            // transaction says.
            if (Parametros.Revenda.CalcularRetencaoIssqn == 'N')
            {
                retorno.IncideIssRetido = 'N';
            }

            // Transaction-based flags apply only when a transaction row with a code was found.
            // Otherwise CalculaPisCofins, IsentarPisCofinsPecas and ExcluirICMSBasePisCofins all
            // stay false.
            if (retorno.FatTipoTransacao != null && !string.IsNullOrEmpty(retorno.FatTipoTransacao.TipoTransacao))
            {
                if (retorno.FatTipoTransacao.SubtipoTransacao == 'I')
                {
                    retorno.IncideIssRetido = 'N';
                }

                if (retorno.FatTipoTransacao.CalculaPisCofins == 'S')
                {
                    retorno.CalculaPisCofins = true;
                }

                // Inside this block, parts are exempt whenever PIS/COFINS is not calculated. For
                // example, CalculaPisCofins 'N' with IsentoPisCofinsPecas 'N' still gives
                // IsentarPisCofinsPecas true.
                if (retorno.FatTipoTransacao.IsentoPisCofinsPecas == 'S' || !retorno.CalculaPisCofins)
                {
                    retorno.IsentarPisCofinsPecas = true;
                }

                if (retorno.FatTipoTransacao.ExcluirIcmsBasePisCofins == 'S')
                {
                    retorno.ExcluirICMSBasePisCofins = true;
                }
            }

            // For every type except 'E' and 'F', ReterIssqnOsExterna 'S' drops retention. For 'E'
            // and 'F' orders the setting has no effect here.
            if (TipoServicoOs != 'E' && TipoServicoOs != 'F')
            {
                if (Parametros.Oficina.ReterIssqnOsExterna == 'S')
                {
                    retorno.IncideIssRetido = 'N';
                }
            }

            // A department marked NaoReterIssqn 'S' drops retention for its orders. A null
            // department model skips the check.
            if (Parametros.Departamento != null)
            {
                if (Parametros.Departamento.NaoReterIssqn == 'S')
                {
                    retorno.IncideIssRetido = 'N';
                }
            }

            return retorno;
        }

        #endregion
    }
}
