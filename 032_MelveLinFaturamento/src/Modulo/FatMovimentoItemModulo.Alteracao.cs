/*
 * Reads and changes rows of FAT_MOVIMENTO_ITEM, the item lines of an invoice, which are keyed by
 * company, dealer, invoice number, series, transaction type, counter and ORDEM. Each method builds
 * one SQL command with named ":" placeholders and runs it through DbContext.Execute, passing an
 * object whose property names match those placeholders. Some methods take an optional
 * IDbTransaction so they can run inside a caller's unit of work. Methods whose WHERE clause leaves
 * out ORDEM act on every line of the invoice and counter, not on a single item.
 */
using MelveLin.DTO.Models.Faturamento;
using FatMovimentoItemModel = Beltaro.Automotivo.Relatorios.DTO.Requests.FatMovimentoItemModel;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;

namespace MelveLin.Faturamento.Modulo
{
	public partial class FatMovimentoItemModulo : BaseModulo
	{
		/// <summary>
		/// Sets the SOMA_ICMSRET_TOTALNOTA flag on every item line of one invoice and counter,
		/// because the filter has no ORDEM. When the new flag is 'S', only lines with
		/// TEM_ICMSRET_ARECOLHER set to 'N' or null are changed. For example, on an invoice with
		/// three lines whose TEM_ICMSRET_ARECOLHER values are 'N', null and 'S', passing 'S'
		/// updates the first two lines, while passing 'N' updates all three.
		/// </summary>
		public void AlteraSomaIcmsretTotalnota(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador, char somaIcmsretTotalnota, System.Data.IDbTransaction transaction = null)
		{
			// The statement has no interpolation holes, so the $ prefix changes nothing. Values go
			// in as bound parameters, never as text in the SQL.
			var sql = $@"Update FAT_MOVIMENTO_ITEM set SOMA_ICMSRET_TOTALNOTA = :somaIcmsretTotalnota
                   WHERE EMPRESA = :empresa              
                     AND REVENDA = :revenda               
                     AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal     
                     AND SERIE_NOTA_FISCAL = :serieNotaFiscal  
                     AND TIPO_TRANSACAO = :tipoTransacao          
                     AND CONTADOR = :contador";

			// Stays empty for any flag other than 'S', so those calls run the base statement
			// unchanged.
			string extraSql = "";
			if (somaIcmsretTotalnota == 'S')
			{
				// The leading space keeps the clause apart from the ":contador" placeholder. The
				// parentheses keep the OR inside the AND chain. Without them, every row in the
				// table with a null TEM_ICMSRET_ARECOLHER would also match.
				extraSql = " and (TEM_ICMSRET_ARECOLHER = 'N' or TEM_ICMSRET_ARECOLHER is null) ";
			}

			// The clause is appended after the final CONTADOR condition, so it adds one more AND
			// term to the key filter.
			sql += extraSql;

			// Each anonymous property name matches a placeholder in the SQL. somaIcmsretTotalnota
			// is bound whether or not the extra clause is present, because the SET clause always
			// uses it.
			DbContext.Execute(sql, new { empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador, somaIcmsretTotalnota }, transaction);
		}



		/// <summary>
		/// Writes the PIS and COFINS bases and values, including the "outros" variants, plus the
		/// average cost of one item. The row is found by the full invoice key plus ORDEM and
		/// ITEM_ESTOQUE, so a line whose stock item differs from the model's ItemEstoque is left
		/// untouched. The model's property names must match the placeholders.
		/// </summary>
		public void AtualizaPisCofinsItem(AtualizaPisCofinsItemModel model)
		{
			string sql = @"update FAT_MOVIMENTO_ITEM 
                           set VAL_PIS = :ValPis,
                               VAL_COFINS = :ValCofins,
                               BASE_PIS = :BasePis,
                               BASE_COFINS = :BaseCofins,
                               VAL_CUSTO_MEDIO = :ValCustoMedio,
                               VAL_PIS_OUTROS      = :ValPisOutros,
                               VAL_COFINS_OUTROS   = :ValCofinsOutros,
                               BASE_PIS_OUTROS = :BasePisOutros,
                               BASE_COFINS_OUTROS = :BaseCofinsOutros
                           where EMPRESA = :Empresa
                           AND   REVENDA = :Revenda
                           AND   TIPO_TRANSACAO = :TipoTransacao
                           AND   NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                           AND   SERIE_NOTA_FISCAL = :SerieNotaFiscal
                           AND   CONTADOR = :Contador
                           AND   ORDEM =  :Ordem
                           AND   ITEM_ESTOQUE = :ItemEstoque";

			// The method takes no transaction parameter and passes null explicitly, so a caller
			// cannot run this update inside one of its own transactions.
			DbContext.Execute(sql, model, transaction: null);
		}

		/// <summary>
		/// Overwrites every listed column of one item, key columns included. The row is located by
		/// the Original* values from identificadorRegistro, so the item can move to a new invoice
		/// key or ORDEM. If the new key collides with an existing row, the database rejects the
		/// update.
		/// </summary>
		/// <summary>
		/// The same update with the row located by a line model's own key (its Ordem included).
		/// </summary>
		public void AlteraRegistroFatMovimentoItem(FatMovimentoItemModel registro, Beltaro.Automotivo.Relatorios.DTO.Requests.FatMovimentoItemBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
			=> AlteraRegistroFatMovimentoItem(registro, new FatMovimentoItemBaseModel
			{
				Empresa = identificadorRegistro.Empresa,
				Revenda = identificadorRegistro.Revenda,
				NumeroNotaFiscal = identificadorRegistro.NumeroNotaFiscal,
				SerieNotaFiscal = identificadorRegistro.SerieNotaFiscal,
				TipoTransacao = identificadorRegistro.TipoTransacao,
				Contador = identificadorRegistro.Contador,
				Ordem = identificadorRegistro.Ordem
			}, transaction);

		/// <summary>
		/// Binds a FatMovimentoItemUpdateModel built from both arguments. That single object has to
		/// supply the new column values named in SET and the Original* key values named in WHERE. A
		/// new column added to the statement therefore needs a property with a matching name on
		/// that combined model. The result of Execute is not checked, so a key that matches no row
		/// passes without any error from this method.
		/// </summary>
		public void AlteraRegistroFatMovimentoItem(FatMovimentoItemModel registro, FatMovimentoItemBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
		{
			// All columns in the SET list are written from registro, including the seven key
			// columns. A property left unset in registro therefore overwrites the stored value, it
			// does not preserve it. For example, to renumber an item from ORDEM 3 to ORDEM 5, pass
			// identificadorRegistro.Ordem = 3 and registro.Ordem = 5, with every other field
			// copied from the current row. The WHERE clause uses the full key including ORDEM.
			string sql = @"UPDATE FAT_MOVIMENTO_ITEM SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NUMERO_NOTA_FISCAL = :NumeroNotaFiscal,
						SERIE_NOTA_FISCAL = :SerieNotaFiscal,
						TIPO_TRANSACAO = :TipoTransacao,
						CONTADOR = :Contador,
						ORDEM = :Ordem,
						QUANTIDADE = :Quantidade,
						VAL_TOTAL_REAL_ITEM = :ValTotalRealItem,
						VAL_TOTAL_NOTA_ITEM = :ValTotalNotaItem,
						ORDEM_TRANSACAO = :OrdemTransacao,
						CODFISCAL_OPERACAO = :CodfiscalOperacao,
						ITEM_ESTOQUE = :ItemEstoque,
						TIPO_PEDIDO = :TipoPedido,
						ATUALIZA_DEMANDA = :AtualizaDemanda,
						PEDIDO = :Pedido,
						VAL_CUSTO_MEDIO = :ValCustoMedio,
						VAL_DESCONTO = :ValDesconto,
						PER_DESCONTO = :PerDesconto,
						VAL_FRETE = :ValFrete,
						VAL_SEGURO = :ValSeguro,
						VAL_FRETE_PF = :ValFretePf,
						VAL_ICMS = :ValIcms,
						VAL_ICMS_RETIDO = :ValIcmsRetido,
						VAL_IPI = :ValIpi,
						VAL_CUSTO_REPOSICAO = :ValCustoReposicao,
						VAL_CUSTO_REPOSICAO_APRAZO = :ValCustoReposicaoAprazo,
						VAL_DEVERIA = :ValDeveria,
						VAL_CUSTO_MOEDA1 = :ValCustoMoeda1,
						VAL_CUSTO_MOEDA2 = :ValCustoMoeda2,
						VAL_CUSTO_MOEDA3 = :ValCustoMoeda3,
						VAL_MOEDA1 = :ValMoeda1,
						VAL_MOEDA2 = :ValMoeda2,
						VAL_MOEDA3 = :ValMoeda3,
						VAL_PIS_SUBTRIBUTARIA = :ValPisSubtributaria,
						VAL_EMBALAGEM = :ValEmbalagem,
						VAL_DESCONTO_IRRF = :ValDescontoIrrf,
						CALCULADO = :Calculado,
						CONFERENCIA = :Conferencia,
						VAL_BASE_ICM_RETIDO = :ValBaseIcmRetido,
						VAL_COFINS_SUBST_TRIBUTARIA = :ValCofinsSubstTributaria,
						BASE_PIS = :BasePis,
						VAL_ISENTO = :ValIsento,
						VAL_OUTROS = :ValOutros,
						VAL_BASE_IPI = :ValBaseIpi,
						BASE_ICMS = :BaseIcms,
						BASE_COFINS = :BaseCofins,
						VAL_PIS = :ValPis,
						VAL_COFINS = :ValCofins,
						ALIQUOTA_ICMS = :AliquotaIcms,
						VAL_ICMS_FRETE_SEGURO = :ValIcmsFreteSeguro,
						VAL_ENCARGOS_FINANCEIROS = :ValEncargosFinanceiros,
						NRO_SOLICITA_CREDITO = :NroSolicitaCredito,
						BASE_ICMS_AUX_OUTROS = :BaseIcmsAuxOutros,
						VALOR_ICMS_AUX_OUTROS = :ValorIcmsAuxOutros,
						ALIQ_ICMS_AUX_OUTROS = :AliqIcmsAuxOutros,
						VAL_DESCONTO_FRANQUIA = :ValDescontoFranquia,
						ALIQUOTA_IPI = :AliquotaIpi,
						CODTRIBUTACAO_ITEM = :CodtributacaoItem,
						VAL_ICMS_COMO_DESCONTO = :ValIcmsComoDesconto,
						VAL_ICMS_FRETE_PF = :ValIcmsFretePf,
						VAL_ICMS_OPER_PROPRIA = :ValIcmsOperPropria,
						VAL_CUSTO_MEDIO_SEM_ICMSRET = :ValCustoMedioSemIcmsret,
						SECAO_OFICINA = :SecaoOficina,
						QTD_DISPONIVEL = :QtdDisponivel,
						VAL_DESPESA_RENTABILIDADE = :ValDespesaRentabilidade,
						USUARIO_EXPEDICAO = :UsuarioExpedicao,
						USUARIO_EXP_AUTO = :UsuarioExpAuto,
						QTD_EXPEDICAO = :QtdExpedicao,
						DTA_EXPEDICAO = :DtaExpedicao,
						CAIXA_ENTREGA = :CaixaEntrega,
						DIFERENCA_ICMS_REDUZIDO = :DiferencaIcmsReduzido,
						BASE_ICMS_RETIDO_UNITARIO_AUX = :BaseIcmsRetidoUnitarioAux,
						QTD_CONFERIDA = :QtdConferida,
						BASE_COFINS_OUTROS = :BaseCofinsOutros,
						BASE_PIS_OUTROS = :BasePisOutros,
						VAL_PIS_OUTROS = :ValPisOutros,
						VAL_COFINS_OUTROS = :ValCofinsOutros,
						VAL_UNITARIO_ITEM_4CASAS = :ValUnitarioItem4casas,
						PCT_MARGEM_LUCRO_ITEM = :PctMargemLucroItem,
						LINHA_DOCUMENTO_ORIGEM = :LinhaDocumentoOrigem,
						VAL_ICMS_RETIDO_UNITARIO_AUX = :ValIcmsRetidoUnitarioAux,
						BASE_ICMSRET_ARESSARCIR = :BaseIcmsretAressarcir,
						VALOR_ICMSRET_ARESSARCIR = :ValorIcmsretAressarcir,
						BASE_ICMSRET_ARECOLHER = :BaseIcmsretArecolher,
						VALOR_ICMSRET_ARECOLHER = :ValorIcmsretArecolher,
						TEM_ICMSRET_ARECOLHER = :TemIcmsretArecolher,
						BASE_PIS_FPF = :BasePisFpf,
						BASE_COFINS_FPF = :BaseCofinsFpf,
						VAL_PIS_FPF = :ValPisFpf,
						VAL_COFINS_FPF = :ValCofinsFpf,
						VAL_DESP_ADUANEIRA = :ValDespAduaneira,
						VAL_SERVICO_COMANDER = :ValServicoComander,
						IMPOSTO_IMPORTACAO = :ImpostoImportacao,
						BASE_ICMS_RETIDO_PF = :BaseIcmsRetidoPf,
						VAL_ICMS_RETIDO_PF = :ValIcmsRetidoPf,
						SOMA_ICMSRET_TOTALNOTA = :SomaIcmsretTotalnota,
						ORDEM_COMPRA_CLIENTE = :OrdemCompraCliente,
						VAL_BASE_PCC = :ValBasePcc,
						VAL_CSLL = :ValCsll,
						NFE_NUMERO_DI = :NfeNumeroDi,
						NFE_DATA_DI = :NfeDataDi,
						NFE_LOCAL_DESEMBARACO = :NfeLocalDesembaraco,
						NFE_UF_DESEMBARACO = :NfeUfDesembaraco,
						NFE_DATA_DESEMBARACO = :NfeDataDesembaraco,
						NFE_COD_EXPORTADOR = :NfeCodExportador,
						NFE_NUMERO_ADICAO = :NfeNumeroAdicao,
						NFE_SEQ_ADICAO = :NfeSeqAdicao,
						NFE_CODITEM_FABRICANTE = :NfeCoditemFabricante,
						NFE_VAL_DESC_ADICAO = :NfeValDescAdicao,
						BASE_ICMS_FSEE = :BaseIcmsFsee,
						VAL_ISENTO_FSEE = :ValIsentoFsee,
						VAL_OUTROS_FSEE = :ValOutrosFsee,
						DIFER_ICMS_REDUZ_FSEE = :DiferIcmsReduzFsee,
						TIPO_PEDIDO_RENAULT = :TipoPedidoRenault,
						SEM_ESTOQUE = :SemEstoque,
						COD_ITEM_PEDIDO_COMPRA = :CodItemPedidoCompra,
						VAL_SUFRAMA = :ValSuframa,
						VAL_BASE_MAJORACAO_COFINS = :ValBaseMajoracaoCofins,
						VAL_MAJORACAO_COFINS = :ValMajoracaoCofins,
						PCT_PIS = :PctPis,
						PCT_COFINS = :PctCofins,
						ID_EVENTO_HYU = :IdEventoHyu,
						DOCUMENT_ID_HYU = :DocumentIdHyu,
						VAL_AFRMM = :ValAfrmm,
						DESCONTO_ICMS_RETIDO = :DescontoIcmsRetido,
						VAL_RETENCAO_PIS = :ValRetencaoPis,
						VAL_RETENCAO_COFINS = :ValRetencaoCofins,
						REVENDA_PEDIDO = :RevendaPedido,
						VAL_CREDITO_ICMS_SIMPLES_NAC = :ValCreditoIcmsSimplesNac,
						VAL_ICMS_PARTIL_UF_REM = :ValIcmsPartilUfRem,
						VAL_ICMS_PARTIL_UF_DEST = :ValIcmsPartilUfDest,
						VAL_ICMS_COMB_POBREZA = :ValIcmsCombPobreza,
						ALIQ_ICMS_UF_DESTINO = :AliqIcmsUfDestino,
						ALIQ_ICMS_UF_ENVOLVI = :AliqIcmsUfEnvolvi,
						ALIQ_ICMS_COMB_POBRE = :AliqIcmsCombPobre,
						VAL_BCICMS_UF_DEST = :ValBcicmsUfDest,
						CLIENTE_ARMAZEM = :ClienteArmazem,
						UNIDADE_MEDIDA_ENTRADA = :UnidadeMedidaEntrada,
						QUAT_SEM_FATOR_CONV = :QuatSemFatorConv,
						VAL_BASE_PIS_ST = :ValBasePisSt,
						VAL_BASE_COFINS_ST = :ValBaseCofinsSt,
						CODIGO_FCI = :CodigoFci,
						PRC_IMPORTACAO_CI = :PrcImportacaoCi,
						QTDE_CADA_FCI = :QtdeCadaFci,
						PRIORIDADE_ITEM_ORDEM = :PrioridadeItemOrdem,
						NCM = :Ncm,
						VAL_BC_FCP = :ValBcFcp,
						ORDEM_DEVOLUCAO = :OrdemDevolucao,
						CUSTO_FIN = :CustoFin,
						PERC_CUSTO_FIN = :PercCustoFin,
						ITEM_ESTOQUE_RECEB_TRANSF = :ItemEstoqueRecebTransf,
						DTA_CONFERENCIA = :DtaConferencia,
						ALIQUOTA_DIFERENCA_ICMS = :AliquotaDiferencaIcms,
						VAL_BCFCP_ST = :ValBcfcpSt,
						ALIQ_FCP_ST = :AliqFcpSt,
						VAL_FCP_ST = :ValFcpSt,
						FRACIONA_AUTOPART_ATUAL = :FracionaAutopartAtual,
						ORDEM_DE_IMPRESSAO_OS = :OrdemDeImpressaoOs,
						VAL_ICMS_DIFERIDO = :ValIcmsDiferido,
						VAL_CUSTO_MEDIO_TERCEIROS = :ValCustoMedioTerceiros,
						BASEST_NAO_DESTACADO = :BasestNaoDestacado,
						VALORST_NAO_DESTACADO = :ValorstNaoDestacado,
						ALIQ_ICMS_RETIDO = :AliqIcmsRetido,
						ALIQ_ICMSRET_ARECOLHER = :AliqIcmsretArecolher,
						COD_BENEF_FISCAL = :CodBenefFiscal,
						BASE_ICMS_RET_ULT_COMPRA = :BaseIcmsRetUltCompra,
						VAL_ICMS_RET_ULT_COMPRA = :ValIcmsRetUltCompra,
						ALIQ_ICMS_RET_ULT_COMPRA = :AliqIcmsRetUltCompra,
						BASE_ICMS_ULT_COMPRA = :BaseIcmsUltCompra,
						VAL_ICMS_ULT_COMPRA = :ValIcmsUltCompra,
						ALIQ_ICMS_ULT_COMPRA = :AliqIcmsUltCompra,
						ALIQ_ICMSRET_ARESSARCIR = :AliqIcmsretAressarcir,
						ITEM_RECON = :ItemRecon,
						ITEM_ESTOQUE_XML = :ItemEstoqueXml,
						N_ITEM_NF_ENTRADA = :NItemNfEntrada,
						CFOP_NF_ENTRADA = :CfopNfEntrada,
						ORIGEM_CST_NF_ENTRADA = :OrigemCstNfEntrada,
						CST_NF_ENTRADA = :CstNfEntrada,
						PER_CREDITO_ICMS_SIMPLES_NAC = :PerCreditoIcmsSimplesNac,
						BASE_PIS_SEM_ICMS = :BasePisSemIcms,
						VAL_PIS_SEM_ICMS = :ValPisSemIcms,
						BASE_COFINS_SEM_ICMS = :BaseCofinsSemIcms,
						VAL_COFINS_SEM_ICMS = :ValCofinsSemIcms,
						BASE_COFINS_OUTROS_SEM_ICMS = :BaseCofinsOutrosSemIcms,
						VAL_PIS_OUTROS_SEM_ICMS = :ValPisOutrosSemIcms,
						BASE_PIS_OUTROS_SEM_ICMS = :BasePisOutrosSemIcms,
						VAL_COFINS_OUTROS_SEM_ICMS = :ValCofinsOutrosSemIcms,
						EMPRESA_REFERENCIAL_ARMAZ = :EmpresaReferencialArmaz,
						REVENDA_REFERENCIAL_ARMAZ = :RevendaReferencialArmaz,
						NOTA_FISCAL_REFERENCIAL_ARMAZ = :NotaFiscalReferencialArmaz,
						SERIE_REFERENCIAL_ARMAZ = :SerieReferencialArmaz,
						TRANSACAO_REFERENCIAL_ARMAZ = :TransacaoReferencialArmaz,
						CONTADOR_REFERENCIAL_ARMAZ = :ContadorReferencialArmaz,
						NRO_AVISO_RECEBIMENTO_WMS = :NroAvisoRecebimentoWms,
						NRO_OS = :NroOs,
						PCT_FCP_DIFERIDO = :PctFcpDiferido,
						VAL_FCP_DIFERIDO = :ValFcpDiferido,
						VAL_FCP_EFETIVO = :ValFcpEfetivo,
						COD_MOT_REST_COMPL_TAB57 = :CodMotRestComplTab57,
						CALCULA_ICMS_ANTECIPADO = :CalculaIcmsAntecipado,
						BASE_ICMS_ANTECIPADO = :BaseIcmsAntecipado,
						ALIQ_ICMS_ANTECIPADO_NF_ORIGEM = :AliqIcmsAntecipadoNfOrigem,
						ALIQ_ICMS_ANTECIPADO_INTERNA = :AliqIcmsAntecipadoInterna,
						VAL_ICMS_ANTECIPADO = :ValIcmsAntecipado,
						PCT_BASE_REDUZIDA_XML = :PctBaseReduzidaXml,
						PCT_BASE_REDUZIDA_ST_XML = :PctBaseReduzidaStXml,
						ALIQ_FCP_OUTROS = :AliqFcpOutros,
						VAL_BC_FCP_OUTROS = :ValBcFcpOutros,
						VAL_FCP_OUTROS = :ValFcpOutros,
						VAL_CUSTO_TEL = :ValCustoTel,
						VAL_LUCRO_TEL = :ValLucroTel,
						VAL_REBATE = :ValRebate,
						VAL_BASE_REBATE = :ValBaseRebate,
						VAL_PER_REBATE = :ValPerRebate,
						VAL_BCFCP_ST_ARECOLHER = :ValBcfcpStArecolher,
						VAL_FCP_ST_ARECOLHER = :ValFcpStArecolher,
						ALIQ_FCP_ST_ARECOLHER = :AliqFcpStArecolher,
						NRO_LANCAMENTO_OS = :NroLancamentoOs,
						XPROD_XML = :XprodXml,
						VAL_TXSISCOMEX = :ValTxsiscomex,
						VAL_PESO_LIQUIDO = :ValPesoLiquido
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NUMERO_NOTA_FISCAL = :OriginalNumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :OriginalSerieNotaFiscal
					AND TIPO_TRANSACAO = :OriginalTipoTransacao
					AND CONTADOR = :OriginalContador
					AND ORDEM = :OriginalOrdem";

			// Runs on the caller's transaction when one is given, so a renumbering can commit or
			// roll back together with the caller's other changes.
			DbContext.Execute(sql, new FatMovimentoItemUpdateModel(registro, identificadorRegistro), transaction);
		}

		/// <summary>
		/// Deletes every item line of the given invoice whose CONTADOR is 0. No ORDEM filter is
		/// applied, so all lines go at once. Lines of the same invoice with any other counter value
		/// stay in place. For example, with rows at counters 0, 0 and 1, the first two are removed
		/// and the third remains.
		/// </summary>
		public void DeletaFatMovimentoItem(int empresa, int revenda, long nroNF, string serieNF, string tipoTransacao, System.Data.IDbTransaction transaction = null)
		{
			// The anonymous object's names nroNF and serieNF match the :nroNF and :serieNF
			// placeholders. The counter is written into the SQL as the literal 0, so it needs no
			// parameter.
			DbContext.Execute(@"DELETE from FAT_MOVIMENTO_ITEM
                                          where EMPRESA = :empresa
                                            and REVENDA = :revenda
                                            and NUMERO_NOTA_FISCAL = :nroNF
                                            and SERIE_NOTA_FISCAL = :serieNF
                                            and TIPO_TRANSACAO = :tipoTransacao
                                            and CONTADOR = 0", new { empresa, revenda, nroNF, serieNF, tipoTransacao }, transaction);
		}
	}
}
