/*
 * Reads and updates invoice item rows in FAT_MOVIMENTO_ITEM for the partial module class
 * FatMovimentoItemModulo, through the DbContext it inherits. Two read methods share the
 * SelectItemNota statement and append their own clause to it: the list read adds an ordering, and
 * the single read adds a line filter. ConsultaValoresNCM reshapes the items returned by
 * ItensEntradaSimplificado into per-item records whose tax amounts start at zero.
 * RetornaItensNotaFiscal builds its own query with location and price data and adds filters only
 * when they are given. AlteraTemIcmsretArecolher writes one flag to every line of an invoice,
 * optionally inside a transaction the caller passes in.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Faturamento.Modulo
{
	public partial class FatMovimentoItemModulo : BaseModulo
	{
		/// <summary>
		/// Base SELECT for invoice lines, keyed by the six columns that identify one invoice
		/// (company, dealer, number, series, transaction type, counter). The text deliberately ends
		/// right after the last WHERE condition, so callers can append either " ORDER BY ..." or
		/// further "and ..." conditions directly. Both joins are LEFT JOINs, so an item line with
		/// no matching PEC_ITEM_ESTOQUE row is still returned, and its PIE columns (public code,
		/// description, EAN codes, fiscal position) then come back null. Every column carries a
		/// PascalCase alias, which is the name under which it reaches the result model.
		/// </summary>
		private const string SelectItemNota = @"SELECT 
						    FMI.EMPRESA Empresa,
						    FMI.REVENDA Revenda,
						    FMI.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						    FMI.SERIE_NOTA_FISCAL SerieNotaFiscal,
						    FMI.TIPO_TRANSACAO TipoTransacao,
						    FMI.CONTADOR Contador,
						    FMI.ORDEM Ordem,
						    FMI.QUANTIDADE Quantidade,
						    FMI.VAL_TOTAL_REAL_ITEM ValTotalRealItem,
						    FMI.VAL_TOTAL_NOTA_ITEM ValTotalNotaItem,
						    FMI.ORDEM_TRANSACAO OrdemTransacao,
						    FMI.CODFISCAL_OPERACAO CodfiscalOperacao,
						    FMI.ITEM_ESTOQUE ItemEstoque,
						    FMI.TIPO_PEDIDO TipoPedido,
						    FMI.ATUALIZA_DEMANDA AtualizaDemanda,
						    FMI.PEDIDO Pedido,
						    FMI.VAL_CUSTO_MEDIO ValCustoMedio,
						    FMI.VAL_DESCONTO ValDesconto,
						    FMI.PER_DESCONTO PerDesconto,
						    FMI.VAL_FRETE ValFrete,
						    FMI.VAL_SEGURO ValSeguro,
						    FMI.VAL_FRETE_PF ValFretePf,
						    FMI.VAL_ICMS ValIcms,
						    FMI.VAL_ICMS_RETIDO ValIcmsRetido,
						    FMI.VAL_IPI ValIpi,
						    FMI.VAL_CUSTO_REPOSICAO ValCustoReposicao,
						    FMI.VAL_CUSTO_REPOSICAO_APRAZO ValCustoReposicaoAprazo,
						    FMI.VAL_DEVERIA ValDeveria,
						    FMI.VAL_CUSTO_MOEDA1 ValCustoMoeda1,
						    FMI.VAL_CUSTO_MOEDA2 ValCustoMoeda2,
						    FMI.VAL_CUSTO_MOEDA3 ValCustoMoeda3,
						    FMI.VAL_MOEDA1 ValMoeda1,
						    FMI.VAL_MOEDA2 ValMoeda2,
						    FMI.VAL_MOEDA3 ValMoeda3,
						    FMI.VAL_PIS_SUBTRIBUTARIA ValPisSubtributaria,
						    FMI.VAL_EMBALAGEM ValEmbalagem,
						    FMI.VAL_DESCONTO_IRRF ValDescontoIrrf,
						    FMI.CALCULADO Calculado,
						    FMI.CONFERENCIA Conferencia,
						    FMI.VAL_BASE_ICM_RETIDO ValBaseIcmRetido,
						    FMI.VAL_COFINS_SUBST_TRIBUTARIA ValCofinsSubstTributaria,
						    FMI.BASE_PIS BasePis,
						    FMI.VAL_ISENTO ValIsento,
						    FMI.VAL_OUTROS ValOutros,
						    FMI.VAL_BASE_IPI ValBaseIpi,
						    FMI.BASE_ICMS BaseIcms,
						    FMI.BASE_COFINS BaseCofins,
						    FMI.VAL_PIS ValPis,
						    FMI.VAL_COFINS ValCofins,
						    FMI.ALIQUOTA_ICMS AliquotaIcms,
						    FMI.VAL_ICMS_FRETE_SEGURO ValIcmsFreteSeguro,
						    FMI.VAL_ENCARGOS_FINANCEIROS ValEncargosFinanceiros,
						    FMI.NRO_SOLICITA_CREDITO NroSolicitaCredito,
						    FMI.BASE_ICMS_AUX_OUTROS BaseIcmsAuxOutros,
						    FMI.VALOR_ICMS_AUX_OUTROS ValorIcmsAuxOutros,
						    FMI.ALIQ_ICMS_AUX_OUTROS AliqIcmsAuxOutros,
						    FMI.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
						    FMI.ALIQUOTA_IPI AliquotaIpi,
						    FMI.CODTRIBUTACAO_ITEM CodtributacaoItem,
						    FMI.VAL_ICMS_COMO_DESCONTO ValIcmsComoDesconto,
						    FMI.VAL_ICMS_FRETE_PF ValIcmsFretePf,
						    FMI.VAL_ICMS_OPER_PROPRIA ValIcmsOperPropria,
						    FMI.VAL_CUSTO_MEDIO_SEM_ICMSRET ValCustoMedioSemIcmsret,
						    FMI.SECAO_OFICINA SecaoOficina,
						    FMI.QTD_DISPONIVEL QtdDisponivel,
						    FMI.VAL_DESPESA_RENTABILIDADE ValDespesaRentabilidade,
						    FMI.USUARIO_EXPEDICAO UsuarioExpedicao,
						    FMI.USUARIO_EXP_AUTO UsuarioExpAuto,
						    FMI.QTD_EXPEDICAO QtdExpedicao,
						    FMI.DTA_EXPEDICAO DtaExpedicao,
						    FMI.CAIXA_ENTREGA CaixaEntrega,
						    FMI.DIFERENCA_ICMS_REDUZIDO DiferencaIcmsReduzido,
						    FMI.BASE_ICMS_RETIDO_UNITARIO_AUX BaseIcmsRetidoUnitarioAux,
						    FMI.QTD_CONFERIDA QtdConferida,
						    FMI.BASE_COFINS_OUTROS BaseCofinsOutros,
						    FMI.BASE_PIS_OUTROS BasePisOutros,
						    FMI.VAL_PIS_OUTROS ValPisOutros,
						    FMI.VAL_COFINS_OUTROS ValCofinsOutros,
						    FMI.VAL_UNITARIO_ITEM_4CASAS ValUnitarioItem4casas,
						    FMI.PCT_MARGEM_LUCRO_ITEM PctMargemLucroItem,
						    FMI.LINHA_DOCUMENTO_ORIGEM LinhaDocumentoOrigem,
						    FMI.VAL_ICMS_RETIDO_UNITARIO_AUX ValIcmsRetidoUnitarioAux,
						    FMI.BASE_ICMSRET_ARESSARCIR BaseIcmsretAressarcir,
						    FMI.VALOR_ICMSRET_ARESSARCIR ValorIcmsretAressarcir,
						    FMI.BASE_ICMSRET_ARECOLHER BaseIcmsretArecolher,
						    FMI.VALOR_ICMSRET_ARECOLHER ValorIcmsretArecolher,
						    FMI.TEM_ICMSRET_ARECOLHER TemIcmsretArecolher,
						    FMI.BASE_PIS_FPF BasePisFpf,
						    FMI.BASE_COFINS_FPF BaseCofinsFpf,
						    FMI.VAL_PIS_FPF ValPisFpf,
						    FMI.VAL_COFINS_FPF ValCofinsFpf,
						    FMI.VAL_DESP_ADUANEIRA ValDespAduaneira,
						    FMI.VAL_SERVICO_COMANDER ValServicoComander,
						    FMI.IMPOSTO_IMPORTACAO ImpostoImportacao,
						    FMI.BASE_ICMS_RETIDO_PF BaseIcmsRetidoPf,
						    FMI.VAL_ICMS_RETIDO_PF ValIcmsRetidoPf,
						    FMI.SOMA_ICMSRET_TOTALNOTA SomaIcmsretTotalnota,
						    FMI.ORDEM_COMPRA_CLIENTE OrdemCompraCliente,
						    FMI.VAL_BASE_PCC ValBasePcc,
						    FMI.VAL_CSLL ValCsll,
						    FMI.NFE_NUMERO_DI NfeNumeroDi,
						    FMI.NFE_DATA_DI NfeDataDi,
						    FMI.NFE_LOCAL_DESEMBARACO NfeLocalDesembaraco,
						    FMI.NFE_UF_DESEMBARACO NfeUfDesembaraco,
						    FMI.NFE_DATA_DESEMBARACO NfeDataDesembaraco,
						    FMI.NFE_COD_EXPORTADOR NfeCodExportador,
						    FMI.NFE_NUMERO_ADICAO NfeNumeroAdicao,
						    FMI.NFE_SEQ_ADICAO NfeSeqAdicao,
						    FMI.NFE_CODITEM_FABRICANTE NfeCoditemFabricante,
						    FMI.NFE_VAL_DESC_ADICAO NfeValDescAdicao,
						    FMI.BASE_ICMS_FSEE BaseIcmsFsee,
						    FMI.VAL_ISENTO_FSEE ValIsentoFsee,
						    FMI.VAL_OUTROS_FSEE ValOutrosFsee,
						    FMI.DIFER_ICMS_REDUZ_FSEE DiferIcmsReduzFsee,
						    FMI.TIPO_PEDIDO_RENAULT TipoPedidoRenault,
						    FMI.SEM_ESTOQUE SemEstoque,
						    FMI.COD_ITEM_PEDIDO_COMPRA CodItemPedidoCompra,
						    FMI.VAL_SUFRAMA ValSuframa,
						    FMI.VAL_BASE_MAJORACAO_COFINS ValBaseMajoracaoCofins,
						    FMI.VAL_MAJORACAO_COFINS ValMajoracaoCofins,
						    FMI.PCT_PIS PctPis,
						    FMI.PCT_COFINS PctCofins,
						    FMI.ID_EVENTO_HYU IdEventoHyu,
						    FMI.DOCUMENT_ID_HYU DocumentIdHyu,
						    FMI.VAL_AFRMM ValAfrmm,
						    FMI.DESCONTO_ICMS_RETIDO DescontoIcmsRetido,
						    FMI.VAL_RETENCAO_PIS ValRetencaoPis,
						    FMI.VAL_RETENCAO_COFINS ValRetencaoCofins,
						    FMI.REVENDA_PEDIDO RevendaPedido,
						    FMI.VAL_CREDITO_ICMS_SIMPLES_NAC ValCreditoIcmsSimplesNac,
						    FMI.VAL_ICMS_PARTIL_UF_REM ValIcmsPartilUfRem,
						    FMI.VAL_ICMS_PARTIL_UF_DEST ValIcmsPartilUfDest,
						    FMI.VAL_ICMS_COMB_POBREZA ValIcmsCombPobreza,
						    FMI.ALIQ_ICMS_UF_DESTINO AliqIcmsUfDestino,
						    FMI.ALIQ_ICMS_UF_ENVOLVI AliqIcmsUfEnvolvi,
						    FMI.ALIQ_ICMS_COMB_POBRE AliqIcmsCombPobre,
						    FMI.VAL_BCICMS_UF_DEST ValBcicmsUfDest,
						    FMI.CLIENTE_ARMAZEM ClienteArmazem,
						    FMI.UNIDADE_MEDIDA_ENTRADA UnidadeMedidaEntrada,
						    FMI.QUAT_SEM_FATOR_CONV QuatSemFatorConv,
						    FMI.VAL_BASE_PIS_ST ValBasePisSt,
						    FMI.VAL_BASE_COFINS_ST ValBaseCofinsSt,
						    FMI.CODIGO_FCI CodigoFci,
						    FMI.PRC_IMPORTACAO_CI PrcImportacaoCi,
						    FMI.QTDE_CADA_FCI QtdeCadaFci,
						    FMI.PRIORIDADE_ITEM_ORDEM PrioridadeItemOrdem,
						    FMI.NCM Ncm,
						    FMI.VAL_BC_FCP ValBcFcp,
						    FMI.ORDEM_DEVOLUCAO OrdemDevolucao,
						    FMI.CUSTO_FIN CustoFin,
						    FMI.PERC_CUSTO_FIN PercCustoFin,
						    FMI.ITEM_ESTOQUE_RECEB_TRANSF ItemEstoqueRecebTransf,
						    FMI.DTA_CONFERENCIA DtaConferencia,
						    FMI.ALIQUOTA_DIFERENCA_ICMS AliquotaDiferencaIcms,
						    FMI.VAL_BCFCP_ST ValBcfcpSt,
						    FMI.ALIQ_FCP_ST AliqFcpSt,
						    FMI.VAL_FCP_ST ValFcpSt,
						    FMI.FRACIONA_AUTOPART_ATUAL FracionaAutopartAtual,
						    FMI.ORDEM_DE_IMPRESSAO_OS OrdemDeImpressaoOs,
						    FMI.VAL_ICMS_DIFERIDO ValIcmsDiferido,
						    FMI.VAL_CUSTO_MEDIO_TERCEIROS ValCustoMedioTerceiros,
						    FMI.BASEST_NAO_DESTACADO BasestNaoDestacado,
						    FMI.VALORST_NAO_DESTACADO ValorstNaoDestacado,
						    FMI.ALIQ_ICMS_RETIDO AliqIcmsRetido,
						    FMI.ALIQ_ICMSRET_ARECOLHER AliqIcmsretArecolher,
						    FMI.COD_BENEF_FISCAL CodBenefFiscal,
						    FMI.BASE_ICMS_RET_ULT_COMPRA BaseIcmsRetUltCompra,
						    FMI.VAL_ICMS_RET_ULT_COMPRA ValIcmsRetUltCompra,
						    FMI.ALIQ_ICMS_RET_ULT_COMPRA AliqIcmsRetUltCompra,
						    FMI.BASE_ICMS_ULT_COMPRA BaseIcmsUltCompra,
						    FMI.VAL_ICMS_ULT_COMPRA ValIcmsUltCompra,
						    FMI.ALIQ_ICMS_ULT_COMPRA AliqIcmsUltCompra,
						    FMI.ALIQ_ICMSRET_ARESSARCIR AliqIcmsretAressarcir,
						    FMI.ITEM_RECON ItemRecon,
						    FMI.ITEM_ESTOQUE_XML ItemEstoqueXml,
						    FMI.N_ITEM_NF_ENTRADA NItemNfEntrada,
						    FMI.CFOP_NF_ENTRADA CfopNfEntrada,
						    FMI.ORIGEM_CST_NF_ENTRADA OrigemCstNfEntrada,
						    FMI.CST_NF_ENTRADA CstNfEntrada,
						    FMI.PER_CREDITO_ICMS_SIMPLES_NAC PerCreditoIcmsSimplesNac,
						    FMI.BASE_PIS_SEM_ICMS BasePisSemIcms,
						    FMI.VAL_PIS_SEM_ICMS ValPisSemIcms,
						    FMI.BASE_COFINS_SEM_ICMS BaseCofinsSemIcms,
						    FMI.VAL_COFINS_SEM_ICMS ValCofinsSemIcms,
						    FMI.BASE_COFINS_OUTROS_SEM_ICMS BaseCofinsOutrosSemIcms,
						    FMI.VAL_PIS_OUTROS_SEM_ICMS ValPisOutrosSemIcms,
						    FMI.BASE_PIS_OUTROS_SEM_ICMS BasePisOutrosSemIcms,
						    FMI.VAL_COFINS_OUTROS_SEM_ICMS ValCofinsOutrosSemIcms,
						    FMI.EMPRESA_REFERENCIAL_ARMAZ EmpresaReferencialArmaz,
						    FMI.REVENDA_REFERENCIAL_ARMAZ RevendaReferencialArmaz,
						    FMI.NOTA_FISCAL_REFERENCIAL_ARMAZ NotaFiscalReferencialArmaz,
						    FMI.SERIE_REFERENCIAL_ARMAZ SerieReferencialArmaz,
						    FMI.TRANSACAO_REFERENCIAL_ARMAZ TransacaoReferencialArmaz,
						    FMI.CONTADOR_REFERENCIAL_ARMAZ ContadorReferencialArmaz,
						    FMI.NRO_AVISO_RECEBIMENTO_WMS NroAvisoRecebimentoWms,
						    FMI.NRO_OS NroOs,
						    FMI.PCT_FCP_DIFERIDO PctFcpDiferido,
						    FMI.VAL_FCP_DIFERIDO ValFcpDiferido,
						    FMI.VAL_FCP_EFETIVO ValFcpEfetivo,
						    FMI.COD_MOT_REST_COMPL_TAB57 CodMotRestComplTab57,
						    FMI.CALCULA_ICMS_ANTECIPADO CalculaIcmsAntecipado,
						    FMI.BASE_ICMS_ANTECIPADO BaseIcmsAntecipado,
						    FMI.ALIQ_ICMS_ANTECIPADO_NF_ORIGEM AliqIcmsAntecipadoNfOrigem,
						    FMI.ALIQ_ICMS_ANTECIPADO_INTERNA AliqIcmsAntecipadoInterna,
						    FMI.VAL_ICMS_ANTECIPADO ValIcmsAntecipado,
						    FMI.PCT_BASE_REDUZIDA_XML PctBaseReduzidaXml,
						    FMI.PCT_BASE_REDUZIDA_ST_XML PctBaseReduzidaStXml,
						    FMI.ALIQ_FCP_OUTROS AliqFcpOutros,
						    FMI.VAL_BC_FCP_OUTROS ValBcFcpOutros,
						    FMI.VAL_FCP_OUTROS ValFcpOutros,
						    FMI.VAL_CUSTO_TEL ValCustoTel,
						    FMI.VAL_LUCRO_TEL ValLucroTel,
						    FMI.VAL_REBATE ValRebate,
						    FMI.VAL_BASE_REBATE ValBaseRebate,
						    FMI.VAL_PER_REBATE ValPerRebate,
						    FMI.VAL_BCFCP_ST_ARECOLHER ValBcfcpStArecolher,
						    FMI.VAL_FCP_ST_ARECOLHER ValFcpStArecolher,
						    FMI.ALIQ_FCP_ST_ARECOLHER AliqFcpStArecolher,
						    FMI.NRO_LANCAMENTO_OS NroLancamentoOs,
						    FMI.XPROD_XML XprodXml,
						    FMI.VAL_TXSISCOMEX ValTxsiscomex,
						    FMI.VAL_PESO_LIQUIDO ValPesoLiquido,

						    PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
						    PIE.DES_ITEM_ESTOQUE DesItemEstoque,
						    PIE.ALIQ_MAJORACAO_COFINS AliqMajoracaoCofins,
						    PIE.COD_EAN_GTIN CodEanGtin,
						    PIE.COD_EAN_TRIB_GTIN CodEanribGtin,
						    PIE.POSICAO_FISCAL PosicaoFiscal

					    FROM FAT_MOVIMENTO_ITEM FMI
					    LEFT JOIN PEC_ITEM_ESTOQUE PIE ON (FMI.EMPRESA = PIE.EMPRESA AND FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
					    LEFT JOIN PEC_ITEM_REVENDA PIR ON (FMI.EMPRESA = PIR.EMPRESA AND FMI.REVENDA = PIR.REVENDA AND FMI.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                    Where FMI.EMPRESA = :Empresa
                                                        and FMI.REVENDA = :Revenda
                                                        and FMI.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                                        and FMI.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                                        and FMI.TIPO_TRANSACAO = :TipoTransacao
                                                        and FMI.CONTADOR = :Contador";

		/// <summary>
		/// Reads all lines of one invoice (company, dealer, invoice number, series, transaction type
		/// and counter), in line order, with the same columns as ConsultaItemNota.
		/// </summary>
		public List<FatMovimentoItemEntradaModel> ConsultaListaItemNota(FatMovimentoItemBaseModel request)
		{
			// The ORDER BY is valid here only because SelectItemNota ends with the Contador
			// condition and has no trailing clause. The :Empresa through :Contador placeholders
			// are filled from the request object. An invoice with no lines gives an empty list
			// rather than an error.
			return DbContext.ObterLista<FatMovimentoItemEntradaModel>(SelectItemNota + " ORDER BY FMI.ORDEM", request);
		}

		/// <summary>
		/// Reads one invoice line: the same six invoice keys as ConsultaListaItemNota, plus the
		/// line order number, so the request must also carry Ordem.
		/// </summary>
		public FatMovimentoItemEntradaModel ConsultaItemNota(FatMovimentoItemBaseModel request)
		{
			// The extra condition is appended with a leading newline and "and", which continues
			// the existing WHERE clause of SelectItemNota. No ORDER BY is needed because the six
			// keys plus ORDEM are meant to select a single line.
			string query = SelectItemNota + @"
                                                        and FMI.ORDEM = :Ordem    ";

			// Obter is used instead of ObterLista because at most one row is expected for this key
			// combination.
			return DbContext.Obter<FatMovimentoItemEntradaModel>(query, request);
		}

        /// <summary>
        /// Builds one ValorItemNcmModel per simplified invoice item, copying only the import
        /// addition number and the fiscal position. The base and the PIS and COFINS values are set
        /// to zero rather than computed. Items are not grouped by position, so two items with the
        /// same PosicaoFiscal produce two separate entries.
        /// </summary>
        public List<ValorItemNcmModel> ConsultaValoresNCM(FatMovimentoCapaBaseModel pFiltro)
        {
			// The six invoice keys are taken from the header filter and passed in order to
			// ItensEntradaSimplificado. That method is defined in another part of this partial
			// class and returns the invoice's items.
			List<ItemEntradaSimplificadoModel> itens = ItensEntradaSimplificado(pFiltro.Empresa, pFiltro.Revenda, pFiltro.NumeroNotaFiscal, pFiltro.SerieNotaFiscal, pFiltro.TipoTransacao, pFiltro.Contador);

			// When the invoice has no items, this list is returned empty.
			List<ValorItemNcmModel> retorno = new List<ValorItemNcmModel>();

			// Output order follows the order in which ItensEntradaSimplificado returns the items.
			// The loop does no filtering, so the output count always equals the input count.
			foreach (var item in itens)
			{
				// The three value fields are explicitly zeroed, so callers receive placeholders to
				// fill in or sum later. For example, an invoice with three items yields three
				// entries, each with ValBasePisCofins, ValPis and ValCofins equal to 0.
				retorno.Add(new ValorItemNcmModel()
				{
					NfeNumeroAdicao = item.NfeNumeroAdicao,
					PosicaoFiscal = item.PosicaoFiscal,
					ValBasePisCofins = 0,
					ValPis = 0,
					ValCofins = 0,
				});
			}

			// The list is newly created on each call, so the caller owns it and may change it
			// freely.
			return retorno;
		}

		/// <summary>
		/// Lists the items of an invoice together with their stock description, current public
		/// price, packaging quantity and dealer storage location (zone, street, shelf unit, shelf,
		/// number). Only the invoice number and series are always filtered. Company and dealer are
		/// not part of the WHERE clause, so matching lines from every company and dealer that share
		/// that number and series are returned.
		/// </summary>
		public List<RetornoPecas> RetornaItensNotaFiscal(RetornoPecasRequest request)
		{
			// Unlike SelectItemNota, both joins here are INNER JOINs. An item line with no
			// PEC_ITEM_REVENDA row for its company, dealer and item, or no PEC_ITEM_ESTOQUE row,
			// is left out of the result entirely. The query ends in the series condition with a
			// trailing space, so optional conditions can be appended after it.
			string query = @"SELECT FMI.QUANTIDADE Quantidade,
                                FMI.ITEM_ESTOQUE ItemEstoque,
                                PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
                                PIE.ITEM_EDICAO ItemEdicao,
                                PIR.LOCACAO_ZONA Zona,
                                PIR.LOCACAO_RUA Rua,    
                                PIR.LOCACAO_ESTANTE Estante,
                                PIR.LOCACAO_PRATELEIRA Prateleira,
                                PIR.LOCACAO_NUMERO Numero,
                                PIE.QTD_EMBALAGEM QtdEmbalagem
                            FROM FAT_MOVIMENTO_ITEM FMI
                                INNER JOIN PEC_ITEM_REVENDA PIR ON (FMI.EMPRESA = PIR.EMPRESA) 
                                                                AND (FMI.REVENDA = PIR.REVENDA) 
                                                                AND (FMI.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                                INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIR.EMPRESA = PIE.EMPRESA) 
                                                                AND (PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                            WHERE FMI.NUMERO_NOTA_FISCAL = :notaFiscal
                            and FMI.SERIE_NOTA_FISCAL = :serieFiscal ";

			// A null or empty Transacao means no transaction-type filter, so every transaction
			// type with the given number and series is included.
			if (!string.IsNullOrEmpty(request.Transacao))
			{
				query += " AND FMI.TIPO_TRANSACAO = :transacao ";
			}
			// Despite its name, request.Ordem is compared with FMI.CONTADOR, not FMI.ORDEM. When
			// it is null, lines from every counter are returned.
			if (request.Ordem != null)
			{
				query += " AND FMI.CONTADOR = :ordem ";
			}

			// The parameter object always carries transacao and Ordem, even when their conditions
			// were not appended. Only the placeholders present in the final query text are used.
			return DbContext.ObterLista<RetornoPecas>(query, new { notaFiscal = request.NumeroNotaFiscal, serieFiscal = request.SerieNotaFiscal, transacao = request.Transacao, request.Ordem });
		}

		/// <summary>
		/// Sets TEM_ICMSRET_ARECOLHER on every line of one invoice, because the WHERE clause has no
		/// ORDEM condition. For example, an invoice with five lines gets the same char value
		/// written to all five rows. An invoice with no lines updates no rows.
		/// </summary>
		public void AlteraTemIcmsretArecolher(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador, char temIcmsretArecolher, IDbTransaction? transaction = null)
		{
			string query = @"Update FAT_MOVIMENTO_ITEM set TEM_ICMSRET_ARECOLHER = :temIcmsretArecolher
                   WHERE EMPRESA = :empresa              
                     AND REVENDA = :revenda               
                     AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal     
                     AND SERIE_NOTA_FISCAL = :serieNotaFiscal  
                     AND TIPO_TRANSACAO = :tipoTransacao          
                     AND CONTADOR = :contador";

			// The optional transaction is passed straight to Execute, so a caller running several
			// invoice updates can include this one in the same unit of work. When it is null, the
			// update runs without a caller-supplied transaction.
			DbContext.Execute(query, new { empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador, temIcmsretArecolher }, transaction);
		}
	}
}
