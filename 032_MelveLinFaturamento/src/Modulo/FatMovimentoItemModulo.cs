/*
 * Reads and summarises rows of FAT_MOVIMENTO_ITEM by building SQL text and running it through
 * either DbContext.ObterLista, which returns typed lists, or Conexao.GetInstance().GetData, which
 * returns raw DataSets. One builder, MontaSQLMovimentosItens, feeds both month-level readers:
 * ListaMovimentosItens asks for per-row detail and then derives a signed unit cost, and
 * ListaMovimentosParaCalculoDoSaldoNoMes asks for sums grouped by transaction type. SeparaCodigos
 * turns a space-separated list of transaction codes into the quoted list for the NOT IN exclusion.
 * ObterItensDaNota appends a full-key filter to the shared column list. AchaTransacaoOriginal
 * returns one transaction subtype. SQL_UPDATE_EXPEDICAO_ITEM is exposed for callers to run with
 * their own parameters.
 */
using MelveLin.DTO.Models.Faturamento;
using FatMovimentoItemModel = Beltaro.Automotivo.Relatorios.DTO.Requests.FatMovimentoItemModel;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoItemModulo : BaseModulo
    {
        /// <summary>
        /// Delegates to the context constructor and passes null as the context.
        /// </summary>
        public FatMovimentoItemModulo() : this(null) { }

        public FatMovimentoItemModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }

        /// <summary>
        /// Returns the full column list, ending at the FROM clause with no filter. Callers such as
        /// ObterItensDaNota append their own WHERE clause, and the trailing space keeps that
        /// concatenation valid. Each column is aliased to a PascalCase name that matches a property
        /// of the item model. A column added here needs an alias written the same way.
        /// </summary>
        public string GetSelectFatMovimentoItem()
        {
            return @" SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						ORDEM Ordem,
						QUANTIDADE Quantidade,
						VAL_TOTAL_REAL_ITEM ValTotalRealItem,
						VAL_TOTAL_NOTA_ITEM ValTotalNotaItem,
						ORDEM_TRANSACAO OrdemTransacao,
						CODFISCAL_OPERACAO CodfiscalOperacao,
						ITEM_ESTOQUE ItemEstoque,
						TIPO_PEDIDO TipoPedido,
						ATUALIZA_DEMANDA AtualizaDemanda,
						PEDIDO Pedido,
						VAL_CUSTO_MEDIO ValCustoMedio,
						VAL_DESCONTO ValDesconto,
						PER_DESCONTO PerDesconto,
						VAL_FRETE ValFrete,
						VAL_SEGURO ValSeguro,
						VAL_FRETE_PF ValFretePf,
						VAL_ICMS ValIcms,
						VAL_ICMS_RETIDO ValIcmsRetido,
						VAL_IPI ValIpi,
						VAL_CUSTO_REPOSICAO ValCustoReposicao,
						VAL_CUSTO_REPOSICAO_APRAZO ValCustoReposicaoAprazo,
						VAL_DEVERIA ValDeveria,
						VAL_CUSTO_MOEDA1 ValCustoMoeda1,
						VAL_CUSTO_MOEDA2 ValCustoMoeda2,
						VAL_CUSTO_MOEDA3 ValCustoMoeda3,
						VAL_MOEDA1 ValMoeda1,
						VAL_MOEDA2 ValMoeda2,
						VAL_MOEDA3 ValMoeda3,
						VAL_PIS_SUBTRIBUTARIA ValPisSubtributaria,
						VAL_EMBALAGEM ValEmbalagem,
						VAL_DESCONTO_IRRF ValDescontoIrrf,
						CALCULADO Calculado,
						CONFERENCIA Conferencia,
						VAL_BASE_ICM_RETIDO ValBaseIcmRetido,
						VAL_COFINS_SUBST_TRIBUTARIA ValCofinsSubstTributaria,
						BASE_PIS BasePis,
						VAL_ISENTO ValIsento,
						VAL_OUTROS ValOutros,
						VAL_BASE_IPI ValBaseIpi,
						BASE_ICMS BaseIcms,
						BASE_COFINS BaseCofins,
						VAL_PIS ValPis,
						VAL_COFINS ValCofins,
						ALIQUOTA_ICMS AliquotaIcms,
						VAL_ICMS_FRETE_SEGURO ValIcmsFreteSeguro,
						VAL_ENCARGOS_FINANCEIROS ValEncargosFinanceiros,
						NRO_SOLICITA_CREDITO NroSolicitaCredito,
						BASE_ICMS_AUX_OUTROS BaseIcmsAuxOutros,
						VALOR_ICMS_AUX_OUTROS ValorIcmsAuxOutros,
						ALIQ_ICMS_AUX_OUTROS AliqIcmsAuxOutros,
						VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
						ALIQUOTA_IPI AliquotaIpi,
						CODTRIBUTACAO_ITEM CodtributacaoItem,
						VAL_ICMS_COMO_DESCONTO ValIcmsComoDesconto,
						VAL_ICMS_FRETE_PF ValIcmsFretePf,
						VAL_ICMS_OPER_PROPRIA ValIcmsOperPropria,
						VAL_CUSTO_MEDIO_SEM_ICMSRET ValCustoMedioSemIcmsret,
						SECAO_OFICINA SecaoOficina,
						QTD_DISPONIVEL QtdDisponivel,
						VAL_DESPESA_RENTABILIDADE ValDespesaRentabilidade,
						USUARIO_EXPEDICAO UsuarioExpedicao,
						USUARIO_EXP_AUTO UsuarioExpAuto,
						QTD_EXPEDICAO QtdExpedicao,
						DTA_EXPEDICAO DtaExpedicao,
						CAIXA_ENTREGA CaixaEntrega,
						DIFERENCA_ICMS_REDUZIDO DiferencaIcmsReduzido,
						BASE_ICMS_RETIDO_UNITARIO_AUX BaseIcmsRetidoUnitarioAux,
						QTD_CONFERIDA QtdConferida,
						BASE_COFINS_OUTROS BaseCofinsOutros,
						BASE_PIS_OUTROS BasePisOutros,
						VAL_PIS_OUTROS ValPisOutros,
						VAL_COFINS_OUTROS ValCofinsOutros,
						VAL_UNITARIO_ITEM_4CASAS ValUnitarioItem4casas,
						PCT_MARGEM_LUCRO_ITEM PctMargemLucroItem,
						LINHA_DOCUMENTO_ORIGEM LinhaDocumentoOrigem,
						VAL_ICMS_RETIDO_UNITARIO_AUX ValIcmsRetidoUnitarioAux,
						BASE_ICMSRET_ARESSARCIR BaseIcmsretAressarcir,
						VALOR_ICMSRET_ARESSARCIR ValorIcmsretAressarcir,
						BASE_ICMSRET_ARECOLHER BaseIcmsretArecolher,
						VALOR_ICMSRET_ARECOLHER ValorIcmsretArecolher,
						TEM_ICMSRET_ARECOLHER TemIcmsretArecolher,
						BASE_PIS_FPF BasePisFpf,
						BASE_COFINS_FPF BaseCofinsFpf,
						VAL_PIS_FPF ValPisFpf,
						VAL_COFINS_FPF ValCofinsFpf,
						VAL_DESP_ADUANEIRA ValDespAduaneira,
						VAL_SERVICO_COMANDER ValServicoComander,
						IMPOSTO_IMPORTACAO ImpostoImportacao,
						BASE_ICMS_RETIDO_PF BaseIcmsRetidoPf,
						VAL_ICMS_RETIDO_PF ValIcmsRetidoPf,
						SOMA_ICMSRET_TOTALNOTA SomaIcmsretTotalnota,
						ORDEM_COMPRA_CLIENTE OrdemCompraCliente,
						VAL_BASE_PCC ValBasePcc,
						VAL_CSLL ValCsll,
						NFE_NUMERO_DI NfeNumeroDi,
						NFE_DATA_DI NfeDataDi,
						NFE_LOCAL_DESEMBARACO NfeLocalDesembaraco,
						NFE_UF_DESEMBARACO NfeUfDesembaraco,
						NFE_DATA_DESEMBARACO NfeDataDesembaraco,
						NFE_COD_EXPORTADOR NfeCodExportador,
						NFE_NUMERO_ADICAO NfeNumeroAdicao,
						NFE_SEQ_ADICAO NfeSeqAdicao,
						NFE_CODITEM_FABRICANTE NfeCoditemFabricante,
						NFE_VAL_DESC_ADICAO NfeValDescAdicao,
						BASE_ICMS_FSEE BaseIcmsFsee,
						VAL_ISENTO_FSEE ValIsentoFsee,
						VAL_OUTROS_FSEE ValOutrosFsee,
						DIFER_ICMS_REDUZ_FSEE DiferIcmsReduzFsee,
						TIPO_PEDIDO_RENAULT TipoPedidoRenault,
						SEM_ESTOQUE SemEstoque,
						COD_ITEM_PEDIDO_COMPRA CodItemPedidoCompra,
						VAL_SUFRAMA ValSuframa,
						VAL_BASE_MAJORACAO_COFINS ValBaseMajoracaoCofins,
						VAL_MAJORACAO_COFINS ValMajoracaoCofins,
						PCT_PIS PctPis,
						PCT_COFINS PctCofins,
						ID_EVENTO_HYU IdEventoHyu,
						DOCUMENT_ID_HYU DocumentIdHyu,
						VAL_AFRMM ValAfrmm,
						DESCONTO_ICMS_RETIDO DescontoIcmsRetido,
						VAL_RETENCAO_PIS ValRetencaoPis,
						VAL_RETENCAO_COFINS ValRetencaoCofins,
						REVENDA_PEDIDO RevendaPedido,
						VAL_CREDITO_ICMS_SIMPLES_NAC ValCreditoIcmsSimplesNac,
						VAL_ICMS_PARTIL_UF_REM ValIcmsPartilUfRem,
						VAL_ICMS_PARTIL_UF_DEST ValIcmsPartilUfDest,
						VAL_ICMS_COMB_POBREZA ValIcmsCombPobreza,
						ALIQ_ICMS_UF_DESTINO AliqIcmsUfDestino,
						ALIQ_ICMS_UF_ENVOLVI AliqIcmsUfEnvolvi,
						ALIQ_ICMS_COMB_POBRE AliqIcmsCombPobre,
						VAL_BCICMS_UF_DEST ValBcicmsUfDest,
						CLIENTE_ARMAZEM ClienteArmazem,
						UNIDADE_MEDIDA_ENTRADA UnidadeMedidaEntrada,
						QUAT_SEM_FATOR_CONV QuatSemFatorConv,
						VAL_BASE_PIS_ST ValBasePisSt,
						VAL_BASE_COFINS_ST ValBaseCofinsSt,
						CODIGO_FCI CodigoFci,
						PRC_IMPORTACAO_CI PrcImportacaoCi,
						QTDE_CADA_FCI QtdeCadaFci,
						PRIORIDADE_ITEM_ORDEM PrioridadeItemOrdem,
						NCM Ncm,
						VAL_BC_FCP ValBcFcp,
						ORDEM_DEVOLUCAO OrdemDevolucao,
						CUSTO_FIN CustoFin,
						PERC_CUSTO_FIN PercCustoFin,
						ITEM_ESTOQUE_RECEB_TRANSF ItemEstoqueRecebTransf,
						DTA_CONFERENCIA DtaConferencia,
						ALIQUOTA_DIFERENCA_ICMS AliquotaDiferencaIcms,
						VAL_BCFCP_ST ValBcfcpSt,
						ALIQ_FCP_ST AliqFcpSt,
						VAL_FCP_ST ValFcpSt,
						FRACIONA_AUTOPART_ATUAL FracionaAutopartAtual,
						ORDEM_DE_IMPRESSAO_OS OrdemDeImpressaoOs,
						VAL_ICMS_DIFERIDO ValIcmsDiferido,
						VAL_CUSTO_MEDIO_TERCEIROS ValCustoMedioTerceiros,
						BASEST_NAO_DESTACADO BasestNaoDestacado,
						VALORST_NAO_DESTACADO ValorstNaoDestacado,
						ALIQ_ICMS_RETIDO AliqIcmsRetido,
						ALIQ_ICMSRET_ARECOLHER AliqIcmsretArecolher,
						COD_BENEF_FISCAL CodBenefFiscal,
						BASE_ICMS_RET_ULT_COMPRA BaseIcmsRetUltCompra,
						VAL_ICMS_RET_ULT_COMPRA ValIcmsRetUltCompra,
						ALIQ_ICMS_RET_ULT_COMPRA AliqIcmsRetUltCompra,
						BASE_ICMS_ULT_COMPRA BaseIcmsUltCompra,
						VAL_ICMS_ULT_COMPRA ValIcmsUltCompra,
						ALIQ_ICMS_ULT_COMPRA AliqIcmsUltCompra,
						ALIQ_ICMSRET_ARESSARCIR AliqIcmsretAressarcir,
						ITEM_RECON ItemRecon,
						ITEM_ESTOQUE_XML ItemEstoqueXml,
						N_ITEM_NF_ENTRADA NItemNfEntrada,
						CFOP_NF_ENTRADA CfopNfEntrada,
						ORIGEM_CST_NF_ENTRADA OrigemCstNfEntrada,
						CST_NF_ENTRADA CstNfEntrada,
						PER_CREDITO_ICMS_SIMPLES_NAC PerCreditoIcmsSimplesNac,
						BASE_PIS_SEM_ICMS BasePisSemIcms,
						VAL_PIS_SEM_ICMS ValPisSemIcms,
						BASE_COFINS_SEM_ICMS BaseCofinsSemIcms,
						VAL_COFINS_SEM_ICMS ValCofinsSemIcms,
						BASE_COFINS_OUTROS_SEM_ICMS BaseCofinsOutrosSemIcms,
						VAL_PIS_OUTROS_SEM_ICMS ValPisOutrosSemIcms,
						BASE_PIS_OUTROS_SEM_ICMS BasePisOutrosSemIcms,
						VAL_COFINS_OUTROS_SEM_ICMS ValCofinsOutrosSemIcms,
						EMPRESA_REFERENCIAL_ARMAZ EmpresaReferencialArmaz,
						REVENDA_REFERENCIAL_ARMAZ RevendaReferencialArmaz,
						NOTA_FISCAL_REFERENCIAL_ARMAZ NotaFiscalReferencialArmaz,
						SERIE_REFERENCIAL_ARMAZ SerieReferencialArmaz,
						TRANSACAO_REFERENCIAL_ARMAZ TransacaoReferencialArmaz,
						CONTADOR_REFERENCIAL_ARMAZ ContadorReferencialArmaz,
						NRO_AVISO_RECEBIMENTO_WMS NroAvisoRecebimentoWms,
						NRO_OS NroOs,
						PCT_FCP_DIFERIDO PctFcpDiferido,
						VAL_FCP_DIFERIDO ValFcpDiferido,
						VAL_FCP_EFETIVO ValFcpEfetivo,
						COD_MOT_REST_COMPL_TAB57 CodMotRestComplTab57,
						CALCULA_ICMS_ANTECIPADO CalculaIcmsAntecipado,
						BASE_ICMS_ANTECIPADO BaseIcmsAntecipado,
						ALIQ_ICMS_ANTECIPADO_NF_ORIGEM AliqIcmsAntecipadoNfOrigem,
						ALIQ_ICMS_ANTECIPADO_INTERNA AliqIcmsAntecipadoInterna,
						VAL_ICMS_ANTECIPADO ValIcmsAntecipado,
						PCT_BASE_REDUZIDA_XML PctBaseReduzidaXml,
						PCT_BASE_REDUZIDA_ST_XML PctBaseReduzidaStXml,
						ALIQ_FCP_OUTROS AliqFcpOutros,
						VAL_BC_FCP_OUTROS ValBcFcpOutros,
						VAL_FCP_OUTROS ValFcpOutros,
						VAL_CUSTO_TEL ValCustoTel,
						VAL_LUCRO_TEL ValLucroTel,
						VAL_REBATE ValRebate,
						VAL_BASE_REBATE ValBaseRebate,
						VAL_PER_REBATE ValPerRebate,
						VAL_BCFCP_ST_ARECOLHER ValBcfcpStArecolher,
						VAL_FCP_ST_ARECOLHER ValFcpStArecolher,
						ALIQ_FCP_ST_ARECOLHER AliqFcpStArecolher,
						NRO_LANCAMENTO_OS NroLancamentoOs,
						XPROD_XML XprodXml,
						VAL_TXSISCOMEX ValTxsiscomex,
						VAL_PESO_LIQUIDO ValPesoLiquido,
                        COD_BENEF_FISCAL_RBC CodBenefFiscalRbc
					FROM FAT_MOVIMENTO_ITEM ";
        }

        /// <summary>
        /// Overwrites the four expedition columns of a single stock item inside one movement,
        /// identified by the six key columns plus ITEM_ESTOQUE. It uses colon-prefixed named
        /// parameters, so whoever executes it must bind all eleven: the four values and the seven
        /// key fields. Nothing in this class executes it.
        /// </summary>
        public const string SQL_UPDATE_EXPEDICAO_ITEM = @"UPDATE FAT_MOVIMENTO_ITEM SET 
                                                                USUARIO_EXPEDICAO = :CodigoUsuarioExpedicao,
                                                                QTD_EXPEDICAO = :QuantidadeExpedicao,
                                                                DTA_EXPEDICAO = :DataExpedicao,
                                                                USUARIO_EXP_AUTO = :UsuarioAprovadorFuncao
                                                            WHERE EMPRESA = :Empresa
                                                              AND REVENDA = :Revenda 
                                                              AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                                              AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                                              AND TIPO_TRANSACAO = :TipoTransacao
                                                              AND CONTADOR = :Contador
                                                              AND ITEM_ESTOQUE = :ItemEstoque";

        /// <summary>
        /// Builds the movement query for one stock item over one month. The window runs from
        /// dataInicial to one month later minus one hour. For example, the first of a month at
        /// midnight gives an upper bound of the last day of that month at 23:00. listaDetalhes
        /// chooses between a row-per-movement listing and a grouped sum. Both forms share the same
        /// joins and filters, so any change to those affects both callers.
        /// </summary>
        private string MontaSQLMovimentosItens(int empresa, int revenda, int codigoItem, string transacoesFora, DateTime dataInicial, bool listaDetalhes)
        {
            // The detail form replaces a null average cost with 0 and brings in the client name.
            // The aggregate form sums quantity and cost and keeps only the three columns that the
            // GROUP BY further down lists. Those two lists must stay in step, or the database
            // rejects the query.
            string sql = listaDetalhes ? 
                   @" SELECT
                            FMI.EMPRESA Empresa,
                            FMI.REVENDA Revenda,
                            FMI.TIPO_TRANSACAO TipoTransacao,
                            FMC.DTA_ENTRADA_SAIDA DataMovimento,
                            FMI.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                            FMI.SERIE_NOTA_FISCAL SerieNotaFiscal,
                            FMI.QUANTIDADE Quantidade,
                            coalesce (FMI.VAL_CUSTO_MEDIO, 0) CustoMedioTotal,
                            FTT.TIPO TipoMovimento,
                            FMC.CLIENTE Cliente,
                            FC.NOME NomeCliente " : 
                   @" SELECT SUM(FMI.QUANTIDADE) Quantidade, 
                            SUM(FMI.VAL_CUSTO_MEDIO) CustoTotal,
                            FTT.TIPO TipoMovimento,
                            FTT.SUBTIPO_TRANSACAO SubTipoTransacao,
                            FMC.FATOPERACAO_ORIGINAL TipoTransacaoOriginal ";

            // Joins the item to its header on the six-column key, to its transaction type, and to
            // the header's client. The client join is an inner join, so a header whose client has
            // no FAT_CLIENTE row is dropped in both forms, even though the aggregate form selects
            // no client column. Rows are kept only if the item has CALCULADO 'F', the header
            // status is not 'C', and the subtype is neither 'P' nor 'Z'. The integer arguments are
            // interpolated directly. Dates go through CNPUtils.DataPSql with the current database
            // type, so their literal syntax follows the database in use.
            string query = 
                   $@"{sql}
                        FROM 
                            FAT_MOVIMENTO_ITEM FMI, FAT_MOVIMENTO_CAPA FMC, FAT_TIPO_TRANSACAO FTT, FAT_CLIENTE FC
                        WHERE
                            FMI.EMPRESA = FMC.EMPRESA 
                            AND FMI.REVENDA = FMC.REVENDA 
                            AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO 
                            AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL 
                            AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL 
                            AND FMI.CONTADOR = FMC.CONTADOR 
                            AND FMI.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO
                            AND FC.CLIENTE = FMC.CLIENTE
                            AND FMI.EMPRESA = {empresa}
                            AND FMI.REVENDA = {revenda}
                            AND FMI.CALCULADO = 'F'
                            AND FMI.ITEM_ESTOQUE = {codigoItem}
                            AND FMC.DTA_ENTRADA_SAIDA BETWEEN {CNPUtils.DataPSql(dataInicial, Conexao.BancoDados())}
                            AND {CNPUtils.DataPSql(dataInicial.AddMonths(1).AddHours(-1), Conexao.BancoDados())}
                            AND FMC.STATUS <> 'C'
                            AND FTT.SUBTIPO_TRANSACAO <> 'P' 
                            AND FTT.SUBTIPO_TRANSACAO <> 'Z'
                            ";

            // transacoesFora must not be null, because .Length is read on it. An empty string adds
            // no exclusion.
            if (transacoesFora.Length > 0)
            {
                query += @" AND FMI.TIPO_TRANSACAO NOT IN ( " + SeparaCodigos(transacoesFora) + " ) ";
            }

            // Detail rows come back in transaction order. The aggregate form yields one row per
            // combination of type, subtype and original operation.
            if (listaDetalhes)
            {
                query += " ORDER BY FMI.ORDEM_TRANSACAO ";
            }
            else
            {
                query += " GROUP BY FTT.TIPO, FTT.SUBTIPO_TRANSACAO, FMC.FATOPERACAO_ORIGINAL ";
            }

            return query;
        }

        /// <summary>
        /// Turns ano and mes into the first day of that month. A month outside 1 to 12 makes the
        /// DateTime constructor throw before any query runs. The rows are then post-processed in
        /// place so that each carries a unit cost and, for outgoing movements, negative figures.
        /// </summary>
        public List<FatMovimentoItemMovimentacaoModel> ListaMovimentosItens(int empresa, int revenda, int codigoItem, string transacoesFora, int ano, int mes)
        {
            var dataInicial = new DateTime(ano, mes, 1);

            var retorno = DbContext.ObterLista<FatMovimentoItemMovimentacaoModel>(MontaSQLMovimentosItens(empresa, revenda, codigoItem, transacoesFora, dataInicial, true));

            foreach (var movimentoItem in retorno)
            {
                // Divides only when the quantity exceeds 0.009, which keeps the division away from
                // zero and near-zero quantities. For example, a total of 100 over a quantity of 3
                // divides to 33.333… and is passed through Trunca(2). A quantity of 0.009 or less,
                // including zero or a negative value, takes the total itself as the unit cost.
                if (movimentoItem.Quantidade > 0.009)
                {
                    movimentoItem.CustoMedioUnitario = (movimentoItem.CustoMedioTotal / movimentoItem.Quantidade).Trunca(2);
                }
                else 
                {
                     movimentoItem.CustoMedioUnitario = movimentoItem.CustoMedioTotal;
                } 
                
                // Movements of type "S" are negated so that callers can add quantities and costs
                // straight across the list. This runs after the unit cost is computed from the
                // positive values. For example, quantity 3 and total 100 become -3 and -100, and
                // the unit cost is negated too.
                if (movimentoItem.TipoMovimento == "S") 
                {
                    movimentoItem.Quantidade = -movimentoItem.Quantidade;
                    movimentoItem.CustoMedioTotal = -movimentoItem.CustoMedioTotal;
                    movimentoItem.CustoMedioUnitario = -movimentoItem.CustoMedioUnitario;
                }
            }

            return retorno;
        }

        /// <summary>
        /// Returns the subtype of the transaction types used by headers whose FATOPERACAO equals
        /// the given value, within one company and branch. Single quotes are doubled before
        /// interpolation. A null value becomes an empty literal and is compared as ''.
        /// </summary>
        public string AchaTransacaoOriginal(int empresa, int revenda, string transacaoOriginal)
        {
            var sql = $@" SELECT DISTINCT STT.SUBTIPO_TRANSACAO Parametro
                        FROM FAT_MOVIMENTO_CAPA SMC, FAT_TIPO_TRANSACAO STT
                        WHERE SMC.TIPO_TRANSACAO = STT.TIPO_TRANSACAO
                            AND SMC.EMPRESA = {empresa}
                            AND SMC.REVENDA = {revenda}
                            AND SMC.FATOPERACAO = '{transacaoOriginal?.Replace("'", "''")}' ";

            // Goes through the raw DataSet path rather than DbContext, so the column is read by
            // its alias "Parametro".
            DataSet ds = Conexao.GetInstance().GetData(sql);

            // With no match, the method returns an empty string rather than null. If several
            // distinct subtypes match, only the first row is returned, and there is no ORDER BY to
            // fix which one that is.
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0) 
            {
                return ds.Tables[0].Rows[0]["Parametro"].ToString();
            }

            return "";
        }

        /// <summary>
        /// Runs the aggregate form of the shared query and hands back the DataSet unchanged. Each
        /// row carries Quantidade, CustoTotal, TipoMovimento, SubTipoTransacao and
        /// TipoTransacaoOriginal. Unlike ListaMovimentosItens, no sign is applied to outgoing types
        /// here. dataInicial is used as given rather than moved to the first of the month, so the
        /// window starts exactly at that moment.
        /// </summary>
        public DataSet ListaMovimentosParaCalculoDoSaldoNoMes(int empresa, int revenda, int codigoItem,
                                                          string transacoesFora, DateTime dataInicial)
        {
            DataSet retorno = Conexao.GetInstance().GetData(MontaSQLMovimentosItens(empresa,
                                           revenda,
                                           codigoItem,
                                           transacoesFora,
                                           dataInicial,
                                           false));
            return retorno;
        }

        /// <summary>
        /// Turns a space-separated string of transaction codes into a comma-separated list of
        /// quoted SQL literals.
        /// </summary>
        private string SeparaCodigos(string transacoesFora)
        {

            // Repeated spaces produce empty pieces, and the length check below skips them.
            string[] codigos = transacoesFora.Split(" ");

            // apasta starts empty so that no comma goes before the first code; after the first
            // code is written it holds the comma. Tracing "01 02": the first pass gives " '01'",
            // and the second appends ", '02'", giving " '01', '02'".
            string apasta = "";
            string retorno = "";
            foreach (string codigo in codigos)
            {
                if (codigo.Trim().Length > 0)
                {
                    // Each code is trimmed and has its single quotes doubled before being wrapped
                    // in quotes.
                    retorno = retorno + apasta + " '" + codigo.Trim().Replace("'", "''") + "'";
                    apasta = ",";
                }
            }

            return retorno;
        }

        /// <summary>
        /// Returns exactly what ObterItensDaNota returns for the same key.
        /// </summary>
        public List<FatMovimentoItemModel> VerificaFatMovimentoItem(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador)
        {
            return ObterItensDaNota(empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador);
        }

        /// <summary>
        /// Selects every column for the items of one movement, identified by company, branch,
        /// number, series, transaction type and counter. Series and transaction type are quoted
        /// with doubled single quotes, and a null for either becomes ''. The element type is the
        /// FatMovimentoItemModel aliased in the using directives, taken from the Beltaro request
        /// DTO namespace rather than from MelveLin.DTO.Models.Faturamento.
        /// </summary>
        public List<FatMovimentoItemModel> ObterItensDaNota(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador)
        {
            var sql = 
                $@" {GetSelectFatMovimentoItem()} WHERE EMPRESA = {empresa}
					AND REVENDA = {revenda}
					AND NUMERO_NOTA_FISCAL = {numeroNotaFiscal}
					AND SERIE_NOTA_FISCAL = '{serieNotaFiscal?.Replace("'", "''")}'
					AND TIPO_TRANSACAO = '{tipoTransacao?.Replace("'", "''")}'
					AND CONTADOR = {contador}";

            return DbContext.ObterLista<FatMovimentoItemModel>(sql);
        }
    }
}
