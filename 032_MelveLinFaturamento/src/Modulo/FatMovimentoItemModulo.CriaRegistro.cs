/*
 * Reads, inserts and updates invoice line rows in FAT_MOVIMENTO_ITEM, and looks up when and from
 * which supplier stock items were last bought, all as SQL run through the inherited DbContext. The
 * two line reads add their WHERE clause to the shared select from GetSelectFatMovimentoItem. The
 * insert and the order-clearing update take an optional transaction, so a caller can group them
 * with other writes and commit or roll back once. The last-purchase queries join each line to its
 * invoice header, its transaction type and the client who issued it. The single-item query adapts
 * its row limit to SQL Server or Oracle, while the list query first screens its item-list text
 * before joining it into the SQL.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Microsoft.AspNetCore.Mvc;

using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Faturamento;
using FatMovimentoItemModel = Beltaro.Automotivo.Relatorios.DTO.Requests.FatMovimentoItemModel;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.CRM;

using MelveLin.Utils.Extensions;
using MelveLin.Infra.Modulos;

using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoItemModulo : BaseModulo
    {

        /// <summary>
        /// Reads one invoice line through its full key: company, dealer, invoice number, series,
        /// transaction type, counter and line order.
        /// </summary>
        public FatMovimentoItemModel ObterFatMovimentoItem(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador, int ordem)
        {
            // The shared select from GetSelectFatMovimentoItem is followed directly by WHERE, so
            // that text must not end with a WHERE or ORDER BY of its own. All key values are bound
            // as parameters.
            string sql = $" {GetSelectFatMovimentoItem()} WHERE EMPRESA = :empresa " +
                        @"AND REVENDA = :revenda
					AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :serieNotaFiscal
					AND TIPO_TRANSACAO = :tipoTransacao
					AND CONTADOR = :contador
                    AND ORDEM = :ordem ";

            // The anonymous object's member names must match the :placeholders exactly, with the
            // same case and spelling, for binding to work.
            return DbContext.Obter<FatMovimentoItemModel>(sql, new { empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador, ordem });
        }
        /// <summary>
        /// Same key as ObterFatMovimentoItem without ORDEM, so it returns every line of one
        /// invoice. No ORDER BY is given, so lines come in whatever order the database returns.
        /// </summary>
        public List<FatMovimentoItemModel> ObterFatMovimentoItens(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador)
            => ObterFatMovimentoItens<FatMovimentoItemModel>(empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador);

        /// <summary>
        /// The lines of one invoice read into the line model T the caller works with (the
        /// columns bind by name).
        /// </summary>
        public List<T> ObterFatMovimentoItens<T>(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador) where T : class
        {
            // Uses the same shared select and WHERE layout as the single-line read. A change to
            // the key columns has to be made in both methods.
            string sql = $" {GetSelectFatMovimentoItem()} WHERE EMPRESA = :empresa " +
                        @"AND REVENDA = :revenda
					AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :serieNotaFiscal
					AND TIPO_TRANSACAO = :tipoTransacao
					AND CONTADOR = :contador";

            // An invoice with no lines gives an empty list.
            return DbContext.ObterLista<T>(sql, new { empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador });
        }


        /// <summary>
        /// Inserts one invoice line with all its tax, cost and import fields from registro. Only
        /// the text of the result tells success from failure.
        /// </summary>
        public string CriaRegistroFatMovimentoItem(FatMovimentoItemModel registro, System.Data.IDbTransaction transaction = null)
            => CriaRegistroFatMovimentoItemParametros(registro, transaction);

        /// <summary>
        /// The insert of CriaRegistroFatMovimentoItem, for any line model holding its :Name members.
        /// </summary>
        private string CriaRegistroFatMovimentoItemParametros(object registro, System.Data.IDbTransaction transaction)
        {
            // The column list and the VALUES list are matched by position: column n takes value n.
            // A field added or removed has to go in at the same place in both lists and as a
            // property on FatMovimentoItemModel, or values land in the wrong columns or the
            // statement fails.
            string sql = @"INSERT INTO FAT_MOVIMENTO_ITEM (EMPRESA,
                                                        REVENDA,
                                                        NUMERO_NOTA_FISCAL,
                                                        SERIE_NOTA_FISCAL,
                                                        TIPO_TRANSACAO,
                                                        CONTADOR,
                                                        ORDEM,
                                                        QUANTIDADE,
                                                        VAL_TOTAL_REAL_ITEM,
                                                        VAL_TOTAL_NOTA_ITEM,
                                                        ORDEM_TRANSACAO,
                                                        CODFISCAL_OPERACAO,
                                                        ITEM_ESTOQUE,
                                                        TIPO_PEDIDO,
                                                        ATUALIZA_DEMANDA,
                                                        PEDIDO,
                                                        VAL_CUSTO_MEDIO,
                                                        VAL_DESCONTO,
                                                        PER_DESCONTO,
                                                        VAL_FRETE,
                                                        VAL_SEGURO,
                                                        VAL_FRETE_PF,
                                                        VAL_ICMS,
                                                        VAL_ICMS_RETIDO,
                                                        VAL_IPI,
                                                        VAL_CUSTO_REPOSICAO,
                                                        VAL_CUSTO_REPOSICAO_APRAZO,
                                                        VAL_DEVERIA,
                                                        VAL_CUSTO_MOEDA1,
                                                        VAL_CUSTO_MOEDA2,
                                                        VAL_CUSTO_MOEDA3,
                                                        VAL_MOEDA1,
                                                        VAL_MOEDA2,
                                                        VAL_MOEDA3,
                                                        VAL_PIS_SUBTRIBUTARIA,
                                                        VAL_EMBALAGEM,
                                                        VAL_DESCONTO_IRRF,
                                                        CALCULADO,
                                                        CONFERENCIA,
                                                        VAL_BASE_ICM_RETIDO,
                                                        VAL_COFINS_SUBST_TRIBUTARIA,
                                                        BASE_PIS,
                                                        VAL_ISENTO,
                                                        VAL_OUTROS,
                                                        VAL_BASE_IPI,
                                                        BASE_ICMS,
                                                        BASE_COFINS,
                                                        VAL_PIS,
                                                        VAL_COFINS,
                                                        ALIQUOTA_ICMS,
                                                        VAL_ICMS_FRETE_SEGURO,
                                                        VAL_ENCARGOS_FINANCEIROS,
                                                        NRO_SOLICITA_CREDITO,
                                                        BASE_ICMS_AUX_OUTROS,
                                                        VALOR_ICMS_AUX_OUTROS,
                                                        ALIQ_ICMS_AUX_OUTROS,
                                                        VAL_DESCONTO_FRANQUIA,
                                                        ALIQUOTA_IPI,
                                                        CODTRIBUTACAO_ITEM,
                                                        VAL_ICMS_COMO_DESCONTO,
                                                        VAL_ICMS_FRETE_PF,
                                                        VAL_ICMS_OPER_PROPRIA,
                                                        VAL_CUSTO_MEDIO_SEM_ICMSRET,
                                                        SECAO_OFICINA,
                                                        QTD_DISPONIVEL,
                                                        VAL_DESPESA_RENTABILIDADE,
                                                        USUARIO_EXPEDICAO,
                                                        USUARIO_EXP_AUTO,
                                                        QTD_EXPEDICAO,
                                                        DTA_EXPEDICAO,
                                                        CAIXA_ENTREGA,
                                                        DIFERENCA_ICMS_REDUZIDO,
                                                        BASE_ICMS_RETIDO_UNITARIO_AUX,
                                                        QTD_CONFERIDA,
                                                        BASE_COFINS_OUTROS,
                                                        BASE_PIS_OUTROS,
                                                        VAL_PIS_OUTROS,
                                                        VAL_COFINS_OUTROS,
                                                        VAL_UNITARIO_ITEM_4CASAS,
                                                        PCT_MARGEM_LUCRO_ITEM,
                                                        LINHA_DOCUMENTO_ORIGEM,
                                                        VAL_ICMS_RETIDO_UNITARIO_AUX,
                                                        BASE_ICMSRET_ARESSARCIR,
                                                        VALOR_ICMSRET_ARESSARCIR,
                                                        BASE_ICMSRET_ARECOLHER,
                                                        VALOR_ICMSRET_ARECOLHER,
                                                        TEM_ICMSRET_ARECOLHER,
                                                        BASE_PIS_FPF,
                                                        BASE_COFINS_FPF,
                                                        VAL_PIS_FPF,
                                                        VAL_COFINS_FPF,
                                                        VAL_DESP_ADUANEIRA,
                                                        VAL_SERVICO_COMANDER,
                                                        IMPOSTO_IMPORTACAO,
                                                        BASE_ICMS_RETIDO_PF,
                                                        VAL_ICMS_RETIDO_PF,
                                                        SOMA_ICMSRET_TOTALNOTA,
                                                        ORDEM_COMPRA_CLIENTE,
                                                        VAL_BASE_PCC,
                                                        VAL_CSLL,
                                                        NFE_NUMERO_DI,
                                                        NFE_DATA_DI,
                                                        NFE_LOCAL_DESEMBARACO,
                                                        NFE_UF_DESEMBARACO,
                                                        NFE_DATA_DESEMBARACO,
                                                        NFE_COD_EXPORTADOR,
                                                        NFE_NUMERO_ADICAO,
                                                        NFE_SEQ_ADICAO,
                                                        NFE_CODITEM_FABRICANTE,
                                                        NFE_VAL_DESC_ADICAO,
                                                        BASE_ICMS_FSEE,
                                                        VAL_ISENTO_FSEE,
                                                        VAL_OUTROS_FSEE,
                                                        DIFER_ICMS_REDUZ_FSEE,
                                                        TIPO_PEDIDO_RENAULT,
                                                        SEM_ESTOQUE,
                                                        COD_ITEM_PEDIDO_COMPRA,
                                                        VAL_SUFRAMA,
                                                        VAL_BASE_MAJORACAO_COFINS,
                                                        VAL_MAJORACAO_COFINS,
                                                        PCT_PIS,
                                                        PCT_COFINS,
                                                        ID_EVENTO_HYU,
                                                        DOCUMENT_ID_HYU,
                                                        VAL_AFRMM,
                                                        DESCONTO_ICMS_RETIDO,
                                                        VAL_RETENCAO_PIS,
                                                        VAL_RETENCAO_COFINS,
                                                        REVENDA_PEDIDO,
                                                        VAL_CREDITO_ICMS_SIMPLES_NAC,
                                                        VAL_ICMS_PARTIL_UF_REM,
                                                        VAL_ICMS_PARTIL_UF_DEST,
                                                        VAL_ICMS_COMB_POBREZA,
                                                        ALIQ_ICMS_UF_DESTINO,
                                                        ALIQ_ICMS_UF_ENVOLVI,
                                                        ALIQ_ICMS_COMB_POBRE,
                                                        VAL_BCICMS_UF_DEST,
                                                        CLIENTE_ARMAZEM,
                                                        UNIDADE_MEDIDA_ENTRADA,
                                                        QUAT_SEM_FATOR_CONV,
                                                        VAL_BASE_PIS_ST,
                                                        VAL_BASE_COFINS_ST,
                                                        CODIGO_FCI,
                                                        PRC_IMPORTACAO_CI,
                                                        QTDE_CADA_FCI,
                                                        PRIORIDADE_ITEM_ORDEM,
                                                        NCM,
                                                        VAL_BC_FCP,
                                                        ORDEM_DEVOLUCAO,
                                                        CUSTO_FIN,
                                                        PERC_CUSTO_FIN,
                                                        ITEM_ESTOQUE_RECEB_TRANSF,
                                                        DTA_CONFERENCIA,
                                                        ALIQUOTA_DIFERENCA_ICMS,
                                                        VAL_BCFCP_ST,
                                                        ALIQ_FCP_ST,
                                                        VAL_FCP_ST,
                                                        FRACIONA_AUTOPART_ATUAL,
                                                        ORDEM_DE_IMPRESSAO_OS,
                                                        VAL_ICMS_DIFERIDO,
                                                        VAL_CUSTO_MEDIO_TERCEIROS,
                                                        BASEST_NAO_DESTACADO,
                                                        VALORST_NAO_DESTACADO,
                                                        ALIQ_ICMS_RETIDO,
                                                        ALIQ_ICMSRET_ARECOLHER,
                                                        COD_BENEF_FISCAL,
                                                        BASE_ICMS_RET_ULT_COMPRA,
                                                        VAL_ICMS_RET_ULT_COMPRA,
                                                        ALIQ_ICMS_RET_ULT_COMPRA,
                                                        BASE_ICMS_ULT_COMPRA,
                                                        VAL_ICMS_ULT_COMPRA,
                                                        ALIQ_ICMS_ULT_COMPRA,
                                                        ALIQ_ICMSRET_ARESSARCIR,
                                                        ITEM_RECON,
                                                        ITEM_ESTOQUE_XML,
                                                        N_ITEM_NF_ENTRADA,
                                                        CFOP_NF_ENTRADA,
                                                        ORIGEM_CST_NF_ENTRADA,
                                                        CST_NF_ENTRADA,
                                                        PER_CREDITO_ICMS_SIMPLES_NAC,
			                                        BASE_PIS_SEM_ICMS,
			                                        VAL_PIS_SEM_ICMS,
			                                        BASE_COFINS_SEM_ICMS,
			                                        VAL_COFINS_SEM_ICMS,
			                                        BASE_COFINS_OUTROS_SEM_ICMS,
			                                        VAL_PIS_OUTROS_SEM_ICMS,
			                                        BASE_PIS_OUTROS_SEM_ICMS,
			                                        VAL_COFINS_OUTROS_SEM_ICMS,
			                                        EMPRESA_REFERENCIAL_ARMAZ,
			                                        REVENDA_REFERENCIAL_ARMAZ,
			                                        NOTA_FISCAL_REFERENCIAL_ARMAZ,
			                                        SERIE_REFERENCIAL_ARMAZ,
			                                        TRANSACAO_REFERENCIAL_ARMAZ,
			                                        CONTADOR_REFERENCIAL_ARMAZ,
			                                        NRO_AVISO_RECEBIMENTO_WMS,
			                                        NRO_OS,
			                                        PCT_FCP_DIFERIDO,
			                                        VAL_FCP_DIFERIDO,
			                                        VAL_FCP_EFETIVO,
			                                        COD_MOT_REST_COMPL_TAB57,
			                                        CALCULA_ICMS_ANTECIPADO,
			                                        BASE_ICMS_ANTECIPADO,
			                                        ALIQ_ICMS_ANTECIPADO_NF_ORIGEM,
			                                        ALIQ_ICMS_ANTECIPADO_INTERNA,
			                                        VAL_ICMS_ANTECIPADO,
			                                        PCT_BASE_REDUZIDA_XML,
			                                        PCT_BASE_REDUZIDA_ST_XML,
			                                        ALIQ_FCP_OUTROS,
			                                        VAL_BC_FCP_OUTROS,
			                                        VAL_FCP_OUTROS,
			                                        VAL_CUSTO_TEL,
			                                        VAL_LUCRO_TEL,
			                                        VAL_REBATE,
			                                        VAL_BASE_REBATE,
			                                        VAL_PER_REBATE,
			                                        VAL_BCFCP_ST_ARECOLHER,
			                                        VAL_FCP_ST_ARECOLHER,
			                                        ALIQ_FCP_ST_ARECOLHER,
			                                        NRO_LANCAMENTO_OS,
			                                        XPROD_XML,
			                                        VAL_TXSISCOMEX,
			                                        VAL_PESO_LIQUIDO,
                                                        COD_BENEF_FISCAL_RBC)
                                                VALUES (:Empresa,
                                                        :Revenda,
                                                        :NumeroNotaFiscal,
                                                        :SerieNotaFiscal,
                                                        :TipoTransacao,
                                                        :Contador,
                                                        :Ordem,
                                                        :Quantidade,
                                                        :ValTotalRealItem,
                                                        :ValTotalNotaItem,
                                                        :OrdemTransacao,
                                                        :CodfiscalOperacao,
                                                        :ItemEstoque,
                                                        :TipoPedido,
                                                        :AtualizaDemanda,
                                                        :Pedido,
                                                        :ValCustoMedio,
                                                        :ValDesconto,
                                                        :PerDesconto,
                                                        :ValFrete,
                                                        :ValSeguro,
                                                        :ValFretePf,
                                                        :ValIcms,
                                                        :ValIcmsRetido,
                                                        :ValIpi,
                                                        :ValCustoReposicao,
                                                        :ValCustoReposicaoAprazo,
                                                        :ValDeveria,
                                                        :ValCustoMoeda1,
                                                        :ValCustoMoeda2,
                                                        :ValCustoMoeda3,
                                                        :ValMoeda1,
                                                        :ValMoeda2,
                                                        :ValMoeda3,
                                                        :ValPisSubtributaria,
                                                        :ValEmbalagem,
                                                        :ValDescontoIrrf,
                                                        :Calculado,
                                                        :Conferencia,
                                                        :ValBaseIcmRetido,
                                                        :ValCofinsSubstTributaria,
                                                        :BasePis,
                                                        :ValIsento,
                                                        :ValOutros,
                                                        :ValBaseIpi,
                                                        :BaseIcms,
                                                        :BaseCofins,
                                                        :ValPis,
                                                        :ValCofins,
                                                        :AliquotaIcms,
                                                        :ValIcmsFreteSeguro,
                                                        :ValEncargosFinanceiros,
                                                        :NroSolicitaCredito,
                                                        :BaseIcmsAuxOutros,
                                                        :ValorIcmsAuxOutros,
                                                        :AliqIcmsAuxOutros,
                                                        :ValDescontoFranquia,
                                                        :AliquotaIpi,
                                                        :CodtributacaoItem,
                                                        :ValIcmsComoDesconto,
                                                        :ValIcmsFretePf,
                                                        :ValIcmsOperPropria,
                                                        :ValCustoMedioSemIcmsret,
                                                        :SecaoOficina,
                                                        :QtdDisponivel,
                                                        :ValDespesaRentabilidade,
                                                        :UsuarioExpedicao,
                                                        :UsuarioExpAuto,
                                                        :QtdExpedicao,
                                                        :DtaExpedicao,
                                                        :CaixaEntrega,
                                                        :DiferencaIcmsReduzido,
                                                        :BaseIcmsRetidoUnitarioAux,
                                                        :QtdConferida,
                                                        :BaseCofinsOutros,
                                                        :BasePisOutros,
                                                        :ValPisOutros,
                                                        :ValCofinsOutros,
                                                        :ValUnitarioItem4casas,
                                                        :PctMargemLucroItem,
                                                        :LinhaDocumentoOrigem,
                                                        :ValIcmsRetidoUnitarioAux,
                                                        :BaseIcmsretAressarcir,
                                                        :ValorIcmsretAressarcir,
                                                        :BaseIcmsretArecolher,
                                                        :ValorIcmsretArecolher,
                                                        :TemIcmsretArecolher,
                                                        :BasePisFpf,
                                                        :BaseCofinsFpf,
                                                        :ValPisFpf,
                                                        :ValCofinsFpf,
                                                        :ValDespAduaneira,
                                                        :ValServicoComander,
                                                        :ImpostoImportacao,
                                                        :BaseIcmsRetidoPf,
                                                        :ValIcmsRetidoPf,
                                                        :SomaIcmsretTotalnota,
                                                        :OrdemCompraCliente,
                                                        :ValBasePcc,
                                                        :ValCsll,
                                                        :NfeNumeroDi,
                                                        :NfeDataDi,
                                                        :NfeLocalDesembaraco,
                                                        :NfeUfDesembaraco,
                                                        :NfeDataDesembaraco,
                                                        :NfeCodExportador,
                                                        :NfeNumeroAdicao,
                                                        :NfeSeqAdicao,
                                                        :NfeCoditemFabricante,
                                                        :NfeValDescAdicao,
                                                        :BaseIcmsFsee,
                                                        :ValIsentoFsee,
                                                        :ValOutrosFsee,
                                                        :DiferIcmsReduzFsee,
                                                        :TipoPedidoRenault,
                                                        :SemEstoque,
                                                        :CodItemPedidoCompra,
                                                        :ValSuframa,
                                                        :ValBaseMajoracaoCofins,
                                                        :ValMajoracaoCofins,
                                                        :PctPis,
                                                        :PctCofins,
                                                        :IdEventoHyu,
                                                        :DocumentIdHyu,
                                                        :ValAfrmm,
                                                        :DescontoIcmsRetido,
                                                        :ValRetencaoPis,
                                                        :ValRetencaoCofins,
                                                        :RevendaPedido,
                                                        :ValCreditoIcmsSimplesNac,
                                                        :ValIcmsPartilUfRem,
                                                        :ValIcmsPartilUfDest,
                                                        :ValIcmsCombPobreza,
                                                        :AliqIcmsUfDestino,
                                                        :AliqIcmsUfEnvolvi,
                                                        :AliqIcmsCombPobre,
                                                        :ValBcicmsUfDest,
                                                        :ClienteArmazem,
                                                        :UnidadeMedidaEntrada,
                                                        :QuatSemFatorConv,
                                                        :ValBasePisSt,
                                                        :ValBaseCofinsSt,
                                                        :CodigoFci,
                                                        :PrcImportacaoCi,
                                                        :QtdeCadaFci,
                                                        :PrioridadeItemOrdem,
                                                        :Ncm,
                                                        :ValBcFcp,
                                                        :OrdemDevolucao,
                                                        :CustoFin,
                                                        :PercCustoFin,
                                                        :ItemEstoqueRecebTransf,
                                                        :DtaConferencia,
                                                        :AliquotaDiferencaIcms,
                                                        :ValBcfcpSt,
                                                        :AliqFcpSt,
                                                        :ValFcpSt,
                                                        :FracionaAutopartAtual,
                                                        :OrdemDeImpressaoOs,
                                                        :ValIcmsDiferido,
                                                        :ValCustoMedioTerceiros,
                                                        :BasestNaoDestacado,
                                                        :ValorstNaoDestacado,
                                                        :AliqIcmsRetido,
                                                        :AliqIcmsretArecolher,
                                                        :CodBenefFiscal,
                                                        :BaseIcmsRetUltCompra,
                                                        :ValIcmsRetUltCompra,
                                                        :AliqIcmsRetUltCompra,
                                                        :BaseIcmsUltCompra,
                                                        :ValIcmsUltCompra,
                                                        :AliqIcmsUltCompra,
                                                        :AliqIcmsretAressarcir,
                                                        :ItemRecon,
                                                        :ItemEstoqueXml,
                                                        :NItemNfEntrada,
                                                        :CfopNfEntrada,
                                                        :OrigemCstNfEntrada,
                                                        :CstNfEntrada,
			                                        :PerCreditoIcmsSimplesNac,
			                                        :BasePisSemIcms,
			                                        :ValPisSemIcms,
			                                        :BaseCofinsSemIcms,
			                                        :ValCofinsSemIcms,
			                                        :BaseCofinsOutrosSemIcms,
			                                        :ValPisOutrosSemIcms,
			                                        :BasePisOutrosSemIcms,
			                                        :ValCofinsOutrosSemIcms,
			                                        :EmpresaReferencialArmaz,
			                                        :RevendaReferencialArmaz,
			                                        :NotaFiscalReferencialArmaz,
			                                        :SerieReferencialArmaz,
			                                        :TransacaoReferencialArmaz,
			                                        :ContadorReferencialArmaz,
			                                        :NroAvisoRecebimentoWms,
			                                        :NroOs,
			                                        :PctFcpDiferido,
			                                        :ValFcpDiferido,
			                                        :ValFcpEfetivo,
			                                        :CodMotRestComplTab57,
			                                        :CalculaIcmsAntecipado,
			                                        :BaseIcmsAntecipado,
			                                        :AliqIcmsAntecipadoNfOrigem,
			                                        :AliqIcmsAntecipadoInterna,
			                                        :ValIcmsAntecipado,
			                                        :PctBaseReduzidaXml,
			                                        :PctBaseReduzidaStXml,
			                                        :AliqFcpOutros,
			                                        :ValBcFcpOutros,
			                                        :ValFcpOutros,
			                                        :ValCustoTel,
			                                        :ValLucroTel,
			                                        :ValRebate,
			                                        :ValBaseRebate,
			                                        :ValPerRebate,
			                                        :ValBcfcpStArecolher,
			                                        :ValFcpStArecolher,
			                                        :AliqFcpStArecolher,
			                                        :NroLancamentoOs,
			                                        :XprodXml,
			                                        :ValTxsiscomex,
			                                        :ValPesoLiquido,
                                                        :CodBenefFiscalRbc)";

            // The transaction is handed to Execute so this insert can run inside the caller's unit
            // of work. Each :Name placeholder is filled from the property of registro with the
            // same name.
            int result = DbContext.Execute(sql, registro, transaction);
            // A count of zero or less becomes a message string and nothing is thrown. Callers must
            // compare the text to know whether the line was written, and any database error comes
            // up as an exception rather than through this message.
            if (result <= 0)
                return "Nenhum registro foi gravado";
            // Reached only when Execute reports a positive count, for example 1 for the single row
            // this INSERT ... VALUES statement adds. These two literals are the whole result of
            // the method, so any edit to either text must be matched wherever the text is
            // compared.
            return "Registro gravado com sucesso";
        }

        /// <summary>
        /// Método para remover os números dos pedidos
        /// </summary>
        public void DeletaPedidosTabelaFatMovimentoItem(int Empresa, int Revenda, string Pedido, System.Data.IDbTransaction transaction = null)
        {
            // Clears only the order number and keeps the invoice lines, even though the name says
            // delete. The dealer is matched against REVENDA_PEDIDO when that column is filled and
            // falls back to the line's own REVENDA when it is NULL, so lines whose order belongs
            // to another dealer are found through REVENDA_PEDIDO.
            string sql = @" update FAT_MOVIMENTO_ITEM set PEDIDO = NULL
                            where EMPRESA = :Empresa
                              and COALESCE(REVENDA_PEDIDO,REVENDA) = :Revenda 
                              and PEDIDO  = :Pedido ";

            // When Pedido is null, "PEDIDO = NULL" is never true in SQL, so no row changes. The
            // count of changed rows is discarded, so a call that matches nothing looks the same to
            // the caller as one that clears lines.
            DbContext.Execute(sql, new { Empresa, Revenda, Pedido }, transaction);
        }

        /// <summary>
        /// Gives the date and supplier name of the latest qualifying entry for one stock item of
        /// the given company and dealer.
        /// </summary>
        public DadosBasicosNota ObterDadosBasicosUltimaNota(int empresa, int revenda, int itemEstoque)
        {
            // The statement is built in up to four appended pieces, in this order: SELECT, the
            // optional TOP 1, the columns through ORDER BY, then the optional FETCH clause. On SQL
            // Server this gives "SELECT  TOP 1  FMC.DTA_ENTRADA_SAIDA ... ORDER BY
            // FMC.DTA_ENTRADA_SAIDA DESC ". On Oracle it gives "SELECT  FMC.DTA_ENTRADA_SAIDA ...
            // DESC  FETCH NEXT 1 ROWS ONLY". Each piece carries its own surrounding spaces, so
            // words from neighbouring pieces never run together.
            string sql =
                @"SELECT ";

            // The row limit depends on the database. SQL Server takes TOP 1 right after SELECT and
            // before the column list, so it has to be appended here, ahead of the columns. Oracle
            // needs FETCH NEXT after ORDER BY, which is added further down.
            if (DbContext.IsSqlServer())
            {
                // The spaces on both sides keep TOP 1 apart from SELECT before it and from the
                // first column after it. Without them the text would read "SELECTTOP 1FMC..." and
                // would not parse.
                sql += @" TOP 1 ";
            }
            // The joins keep only entries whose transaction type has TIPO 'E' and
            // SUBTIPO_TRANSACAO 'N', and whose header has a client found in FAT_CLIENTE. An item
            // with no such entry gives no row. The newest DTA_ENTRADA_SAIDA comes first, so the
            // single row kept is the latest, and when dates tie the row chosen is not fixed.
            sql += @" FMC.DTA_ENTRADA_SAIDA AS DtaUltimaCompra,
                            FCL.NOME AS NomeUltimoFornecedor
                            FROM FAT_MOVIMENTO_ITEM FMI
                            INNER JOIN
                                 FAT_MOVIMENTO_CAPA FMC ON (FMC.EMPRESA = FMI.EMPRESA 
                                                        AND FMC.REVENDA = FMI.REVENDA 
                                                        AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                                        AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                                        AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                                        AND FMC.CONTADOR = FMI.CONTADOR)
                            INNER JOIN
                                 FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                        AND FTT.TIPO = 'E'
                                                        AND FTT.SUBTIPO_TRANSACAO = 'N')
                            INNER JOIN 
                            	 FAT_CLIENTE FCL ON (FCL.CLIENTE = FMC.CLIENTE)
                            WHERE
                                 FMI.EMPRESA = :empresa 
                             AND FMI.REVENDA = :revenda
                             AND FMI.ITEM_ESTOQUE = :itemEstoque  
                           ORDER BY FMC.DTA_ENTRADA_SAIDA DESC ";
            // FETCH NEXT 1 ROWS ONLY is valid only after the ORDER BY, so it must stay the last
            // thing appended. If the provider is neither SQL Server nor Oracle, no limit is added
            // in SQL and the query returns every matching row.
            if (DbContext.IsOracle())
            {
                // The leading space, together with the trailing space after DESC, separates this
                // clause from the ORDER BY. With the limit in place, the query returns only the
                // first row in descending date order, which is the most recent entry.
                sql += " FETCH NEXT 1 ROWS ONLY";
            }

            // The query limits itself to one row on SQL Server and Oracle; what comes back when no
            // row matches depends on DbContext.Obter.
            return DbContext.Obter<DadosBasicosNota>(sql, new { empresa, revenda, itemEstoque });
        }

        /// <summary>
        /// For a comma-separated list of stock items given as text, returns each qualifying entry's
        /// item, date and supplier name for the given company and dealer. Only empresa and revenda
        /// are bound as parameters. The item list is screened by a pattern and then turned into an
        /// IN condition by CNPUtils.AjustaInSelect, with the column name, the list, "in" and 995
        /// passed as they stand.
        /// </summary>
        public List<DadosBasicosNota> ObterUltimoFornecedorPecas(int empresa, int revenda, string ListaItesEstoque)
        {
            // Returns null, not an empty list, for a null or empty list, so callers must test for
            // null before iterating.
            if (string.IsNullOrEmpty(ListaItesEstoque))
            {
                // A string holding only spaces is not empty, so it passes this check. It also
                // passes the pattern below, because that pattern allows whitespace, and so it
                // reaches the IN-list builder.
                return null;
            }

            // Only digits, whitespace, commas and single quotes may reach the IN list, because the
            // list text is joined into the SQL rather than bound as a parameter. Any other
            // character makes the method return null, so "10,20" and "'10','20'" pass while
            // "10;20" or "10-20" give null without running a query.
            if (!Regex.IsMatch(ListaItesEstoque, @"^[0-9\s,']*$"))
            {
                // This is the same null that an empty list returns, so a caller cannot tell a
                // rejected list from an empty one. The empty string would also match the pattern,
                // since it uses *, but that case never gets here because it is returned above. A
                // list such as ",," passes the pattern as well, because only the character set is
                // checked and not the shape of the list.
                return null;
            }

            // Unlike ObterDadosBasicosUltimaNota, no row limit is applied: every entry of every
            // listed item comes back, newest first across all items. The first row for a given
            // ItemEstoque is its latest purchase, so a caller wanting one row per item should keep
            // the first it sees per item. Rows with equal dates come in no fixed order.
            string sql =
                 @"SELECT FMI.ITEM_ESTOQUE AS ItemEstoque,
                            FMC.DTA_ENTRADA_SAIDA AS DtaUltimaCompra,
                            FCL.NOME AS NomeUltimoFornecedor
                            FROM FAT_MOVIMENTO_ITEM FMI
                            INNER JOIN
                                 FAT_MOVIMENTO_CAPA FMC ON (FMC.EMPRESA = FMI.EMPRESA 
                                                        AND FMC.REVENDA = FMI.REVENDA 
                                                        AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                                        AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                                        AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                                        AND FMC.CONTADOR = FMI.CONTADOR)
                            INNER JOIN
                                 FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                        AND FTT.TIPO = 'E'
                                                        AND FTT.SUBTIPO_TRANSACAO = 'N')
                            INNER JOIN 
                            	 FAT_CLIENTE FCL ON (FCL.CLIENTE = FMC.CLIENTE)
                            WHERE
                                 FMI.EMPRESA = :empresa 
                             AND FMI.REVENDA = :revenda
                             AND " + CNPUtils.AjustaInSelect("FMI.ITEM_ESTOQUE", ListaItesEstoque, "in", 995) + @"  
                            ORDER BY FMC.DTA_ENTRADA_SAIDA DESC ";

            // Returns an empty list when the query finds nothing, and null only from the two
            // checks at the top.
            return DbContext.ObterLista<DadosBasicosNota>(sql, new { empresa, revenda });
        }

    }
}
