/*
 * Reads invoice item rows from FAT_MOVIMENTO_ITEM for individual part adjustment, balcony dispatch
 * and conference release, and hands out update SQL text for other code to run. Every read builds
 * an SQL string with colon-prefixed named placeholders and passes DbContext an anonymous object
 * whose property names match those placeholders, so renaming either side breaks the binding.
 * Result columns are aliased to the model's property names, which is how each row is mapped onto
 * the returned model. Both ObtemDadosItemNota overloads append their WHERE clause to the shared
 * text from GetSelectFatMovimentoItem. The two Sql-returning methods run nothing; the caller must
 * execute that text with its own parameters.
 */
using MelveLin.DTO.Models.Faturamento;
using FatMovimentoItemModel = Beltaro.Automotivo.Relatorios.DTO.Requests.FatMovimentoItemModel;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoItemModulo : BaseModulo
    {
        /// <summary>
        /// Loads the first line (ORDEM = 1) of one note, identified by its six key values, together
        /// with the public code and description of its stock item. Any other line of the same note
        /// is never returned, whatever its item.
        /// </summary>
        public ConsultaPecaAjusteIndividualModel ConsultaPecasAjusteIndividual(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador)
        {
            // The two tables are joined with the comma syntax, and the join conditions sit in the
            // WHERE clause, so it behaves as an inner join: if the line's ITEM_ESTOQUE has no
            // PEC_ITEM_ESTOQUE row for the same EMPRESA, nothing comes back. PEC_ITEM_ESTOQUE is
            // matched on company and item only, not on REVENDA. Each alias must keep the exact
            // spelling of a property on ConsultaPecaAjusteIndividualModel, for example
            // ValIcmsretAressarcir, or that value stays unmapped.
            string sql = @"SELECT 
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
                            PIE.DES_ITEM_ESTOQUE DesItemEstoque
                       from PEC_ITEM_ESTOQUE PIE,         
                            FAT_MOVIMENTO_ITEM FMI 
                      where FMI.EMPRESA = :empresa
                        and FMI.REVENDA = :revenda
                        and FMI.NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                        and FMI.SERIE_NOTA_FISCAL = :serieNotaFiscal
                        and FMI.TIPO_TRANSACAO = :tipoTransacao
                        and FMI.CONTADOR = :contador
                        and FMI.ORDEM = 1 
                        and FMI.EMPRESA = PIE.EMPRESA 
                        and FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE ";

            // The anonymous object supplies all six placeholders by name; empresa, revenda,
            // numeroNotaFiscal, serieNotaFiscal, tipoTransacao and contador must keep these names
            // to match :empresa through :contador in the SQL.
            return DbContext.Obter<ConsultaPecaAjusteIndividualModel>(sql, new { empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador });

        }

        /// <summary>
        /// Finds the transaction type under which a stock item appears on a given note number and
        /// series for one company and dealership. The transaction type is the value being looked
        /// up, so it is not part of the filter, and CONTADOR is not filtered either.
        /// </summary>
        public string RetornaTipoTransacaoMovimentoItem(int empresa, int revenda, string serie, int itemEstoque, long numeroNotaFiscal)
        {
            // Only one column is selected, so the scalar read returns a TIPO_TRANSACAO string
            // rather than a whole row. The ORDER BY is on NUMERO_NOTA_FISCAL, which the WHERE
            // clause already fixes to a single value.
            var sql = @"select TIPO_TRANSACAO
                       from FAT_MOVIMENTO_ITEM 
                      where EMPRESA = :empresa
                        and REVENDA = :revenda
                        and SERIE_NOTA_FISCAL = :serie
                        and ITEM_ESTOQUE = :itemEstoque
                        and NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                      order by NUMERO_NOTA_FISCAL DESC ";
            // Note that the placeholder here is :serie, not :serieNotaFiscal as in the other
            // queries, so the anonymous property is named serie to match.
            return DbContext.ExecuteScalar<string>(sql, new { empresa, revenda, serie, itemEstoque, numeroNotaFiscal });
        }

        /// <summary>
        /// Returns one item line of an entry note, taking the note key from NotaFiscalEntradaModel
        /// instead of separate arguments. FatMovimentoItemModel here is the type aliased from the
        /// Relatorios request DTO namespace, not a Faturamento model. A null model throws when its
        /// properties are read to build the parameters.
        /// </summary>
        public FatMovimentoItemModel ObtemDadosItemNota(int empresa, int revenda, int itemEstoque, NotaFiscalEntradaModel model)
        {
            // The WHERE clause is appended straight to the text from GetSelectFatMovimentoItem, so
            // that text must end where a WHERE can follow, and it must expose these column names
            // unqualified. The filter covers the six note-key columns plus ITEM_ESTOQUE, but not
            // ORDEM.
            var sql = GetSelectFatMovimentoItem() + @"
                            WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                            AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
                            AND TIPO_TRANSACAO = :TipoTransacaoNF
                            AND CONTADOR = :Contador
                            AND ITEM_ESTOQUE = :itemEstoque";
            // The model's properties are renamed in the anonymous object to match the placeholder
            // names, for example TipoTransacaoNF feeds :TipoTransacaoNF. NumeroNotaFiscal,
            // SerieNotaFiscal and Contador are copied under their own names.
            return DbContext.Obter<FatMovimentoItemModel>(sql, new { empresa, revenda, NumeroNotaFiscal = model.NumeroNotaFiscal, SerieNotaFiscal = model.SerieNotaFiscal, TipoTransacaoNF = model.TipoTransacaoNF, Contador = model.Contador, itemEstoque });
        }

        /// <summary>
        /// Has the same filter as the overload that takes NotaFiscalEntradaModel, but the note key
        /// comes as plain arguments. If one WHERE clause changes, the other should be kept in step
        /// so both overloads match the same rows.
        /// </summary>
        public FatMovimentoItemModel ObtemDadosItemNota(int empresa, int revenda, int itemEstoque, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador)
        {
            // Here the placeholders are lower-case (:numeroNotaFiscal, :tipoTransacao, :contador),
            // matching the parameter names, unlike the other overload, whose placeholders take the
            // model's property names.
            var sql = GetSelectFatMovimentoItem() + @"
                            WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                            AND SERIE_NOTA_FISCAL = :serieNotaFiscal
                            AND TIPO_TRANSACAO = :tipoTransacao
                            AND CONTADOR = :contador
                            AND ITEM_ESTOQUE = :itemEstoque";
            // Each anonymous property takes its name from the method parameter, so renaming a
            // parameter also renames the bind variable and must be mirrored in the SQL above.
            return DbContext.Obter<FatMovimentoItemModel>(sql, new { empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador, itemEstoque });
        }
        
        /// <summary>
        /// Returns, without running it, the UPDATE that resets the conferred quantity of one note
        /// line to zero. The caller supplies a parameter object with properties Empresa, Revenda,
        /// NumeroNotaFiscal, SerieNotaFiscal, TipoTransacao, Contador, ItemEstoque and Ordem.
        /// </summary>
        public string ObterSqlUpdateLiberaItensConferencia()
        {
            // The WHERE clause includes ORDEM as well as ITEM_ESTOQUE, so only the single line at
            // that position is reset. If the same item occurs on two lines of a note, the other
            // line keeps its QTD_CONFERIDA. If no row matches, the update changes nothing.
            return @"Update FAT_MOVIMENTO_ITEM
                                    set QTD_CONFERIDA = 0
                                    where EMPRESA = :Empresa
                                      and REVENDA = :Revenda
                                      and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                      and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                      and TIPO_TRANSACAO = :TipoTransacao
                                      and CONTADOR = :Contador
                                      and ITEM_ESTOQUE = :ItemEstoque
                                      and ORDEM = :Ordem";
        }

        /// <summary>
        /// Finds a note line for a stock item within one company and dealership whose note header
        /// carries the given contact number. Only the line's key columns are read, into
        /// FatMovimentoItemBaseModel.
        /// </summary>
        public FatMovimentoItemBaseModel ObtemDadosNfExpedicaoBalcao(int empresa, int revenda, int itemEstoque, long contato)
        {
            // FAT_MOVIMENTO_CAPA is joined on all six key columns (company, dealership, note
            // number, series, transaction type, counter), so each line pairs with exactly its own
            // header, and CONTATO is read from the header side. The note number is not filtered,
            // so lines from several notes with the same item and contact can all match, and which
            // one Obter returns depends on its handling of several rows.
            var sql = @"SELECT
	                            FMI.EMPRESA Empresa,
	                            FMI.REVENDA Revenda,
	                            FMI.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
	                            FMI.SERIE_NOTA_FISCAL SerieNotaFiscal,
	                            FMI.TIPO_TRANSACAO TipoTransacao,
	                            FMI.CONTADOR Contador,
	                            FMI.ORDEM Ordem
                            FROM
	                            FAT_MOVIMENTO_ITEM FMI
                            INNER JOIN FAT_MOVIMENTO_CAPA FMC
	                            ON (FMI.EMPRESA = FMC.EMPRESA
	                            AND FMI.REVENDA = FMC.REVENDA
	                            AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
	                            AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
	                            AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
	                            AND FMI.CONTADOR = FMC.CONTADOR)
                            WHERE FMI.EMPRESA = :empresa
	                            AND FMI.REVENDA = :revenda
	                            AND FMI.ITEM_ESTOQUE = :itemEstoque
	                            AND FMC.CONTATO = :contato";
            // contato is a long, matching the FMC.CONTATO filter, and itemEstoque is an int, as in
            // the other item lookups.
            return DbContext.Obter<FatMovimentoItemBaseModel>(sql, new { empresa, revenda, itemEstoque, contato });
        }

        /// <summary>
        /// Hands out the text of SQL_UPDATE_EXPEDICAO_ITEM without executing it, so the caller runs
        /// it with its own connection and parameters.
        /// </summary>
        public string SqlUpdateExpedicaoItem()
        {
            // The caller must supply whatever named parameters that constant's text declares; this
            // method adds none.
            return SQL_UPDATE_EXPEDICAO_ITEM;
        }

    }
}
