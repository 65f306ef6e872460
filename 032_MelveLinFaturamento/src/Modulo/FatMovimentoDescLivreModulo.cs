/*
 * Reads and writes the item lines of a fiscal note in the FAT_MOVIMENTO_DESC_LIVRE table. Each
 * line is identified by company, branch (revenda), note number, series, transaction type, counter
 * (contador) and order (ordem). The class builds SQL text and passes it, with a model or an
 * anonymous object, to the DbContext inherited from BaseModulo. Named ":Param" placeholders are
 * bound by matching property names on that object. Some methods insert or overwrite whole lines,
 * some subtract amounts from existing lines, and some only count, sum or list them. The static
 * ValidationParameter guards the three numeric key fields before the read and full-update paths
 * run.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Every method works through the inherited DbContext. Both constructors end in the base
    /// constructor, and the parameterless one passes null, so the connection handling for that case
    /// is left to BaseModulo. Methods that take an optional transaction forward it, so a caller can
    /// group several writes. Methods without that parameter always run on their own.
    /// </summary>
    public class FatMovimentoDescLivreModulo : BaseModulo
    {
        #region Const
        /// <summary>
        /// Message for the company check in ValidationParameter, thrown when Empresa is present but
        /// equal to zero.
        /// </summary>
        private const string strEmpresa = "Nenhuma empresa informada!";
        /// <summary>
        /// Message for the branch check in ValidationParameter, thrown when Revenda is present but
        /// equal to zero.
        /// </summary>
        private const string strRevenda = "Nenhuma revenda informada!";
        /// <summary>
        /// Message for the note-number check in ValidationParameter, thrown when NumeroNotaFiscal
        /// is present but equal to zero.
        /// </summary>
        private const string strNumeroNotaFiscal = "Nenhum número nota fiscal informado!";
        #endregion        
        

        /// <summary>
        /// Construtor para a classe FatMovimentoDescLivreModulo
        /// </summary>
        public FatMovimentoDescLivreModulo() : this(null)
        {            
        }        

        /// <summary>
        /// Construtor para instanciar a conexão com o banco de dados
        /// </summary>
        /// <param name="_dbContext"></param>
        public FatMovimentoDescLivreModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
        }                

        /// <summary>
        /// Inserts one complete line from a FatMovimentoDescLivreModel. Every column in the list
        /// gets a value taken from the model property named in the VALUES clause. The outcome is a
        /// status string, not an exception: success when the driver reports at least one affected
        /// row, otherwise the "nothing recorded" message. There is no duplicate check here, unlike
        /// NovoMovimentoDescLivre. A caller that needs one should call ItemJaIncluido first, inside
        /// the same transaction.
        /// </summary>
        public string CriaRegistroFatMovimentoDescLivre(FatMovimentoDescLivreModel registro, IDbTransaction transaction = null)
        {
            #region INSERT
            // Columns and placeholders pair up by position, so adding or removing a column means
            // editing both lists at the same index. Most placeholders match the model property of
            // the same name. The FUNRURAL columns are bound from InssBase, InssAliq, InssValor,
            // RatBase, RatAliq, RatValor, SenarBase, SenarAliq and SenarValor, and CHASSI_OS_NFESV
            // is bound from ChassiOsNfEntSaiVei. Renaming those model properties silently breaks
            // the binding. Columns not listed here, such as the "ULT_COMPRA" and "SEM_ICMS"
            // fields, are left to the table's default.
            var sql = @"INSERT INTO FAT_MOVIMENTO_DESC_LIVRE (EMPRESA,
                                                              REVENDA,
                                                              NUMERO_NOTA_FISCAL,
                                                              SERIE_NOTA_FISCAL,
                                                              TIPO_TRANSACAO,
                                                              CONTADOR,
                                                              ORDEM,
                                                              CODIGO_ITEM,
                                                              DESCRICAO,
                                                              QUANTIDADE,
                                                              VAL_TOTAL_NOTA_ITEM,
                                                              CODIGO_TRIBUTACAO,
                                                              CALCULADO,
                                                              TIPO,
                                                              INCIDE_IRRF,
                                                              CODFISCAL_OPERACAO,
                                                              PER_DESCONTO,
                                                              VAL_DESCONTO,
                                                              VAL_DESCONTO_IRRF,
                                                              VAL_EMBALAGEM,
                                                              VAL_FRETE,
                                                              VAL_ISENTO,
                                                              VAL_OUTROS,
                                                              VAL_INSS_RETIDO,
                                                              VAL_FRETE_PF,
                                                              VAL_SEGURO,
                                                              VAL_IPI,
                                                              ALIQUOTA_ICMS,
                                                              BASE_ICMS,
                                                              VAL_ICMS,
                                                              VAL_BASE_ICM_RETIDO,
                                                              VAL_ICMS_RETIDO,
                                                              BASE_PIS,
                                                              VAL_PIS,
                                                              ALIQUOTA_ISSQN,
                                                              BASE_ISSQN,
                                                              VAL_ISSQN,
                                                              BASE_COFINS,
                                                              VAL_COFINS,
                                                              VAL_CSLL,
                                                              VAL_PIS_SUBTRIBUTARIA,
                                                              VAL_COFINS_SUBTRIBUTARIA,
                                                              VAL_BASE_PCC,
                                                              VAL_ISS_RETIDO,
                                                              TIPO_ITEM,
                                                              CATEGORIA,
                                                              COD_MUNICIPAL_SERVICO,
                                                              VAL_ENCARGOS_FINANCEIROS,
                                                              BASE_ICMS_AUX_OUTROS,
                                                              VALOR_ICMS_AUX_OUTROS,
                                                              ALIQ_ICMS_AUX_OUTROS,
                                                              DIFERENCA_ICMS_REDUZIDO,
                                                              NRO_OS_NFESV,
                                                              SECAO_OFICINA,
                                                              POSICAO_FISCAL,
                                                              BASE_ICMS_FSEE,
                                                              VAL_ISENTO_FSEE,
                                                              VAL_OUTROS_FSEE,
                                                              DIFER_ICMS_REDUZ_FSEE,
                                                              VAL_ICMS_FRETE_SEGURO,
                                                              BC_OPER_PROPRIA,
                                                              VAL_ICMS_OPER_PROPRIA,
                                                              PREF_COD_MUNICIPAL,
                                                              CALCULAR_PISST_COFINSST_CSLL,
                                                              PCT_BASE_INSS,
                                                              BASE_INSS,
                                                              UNIDADE_MEDIDA,
                                                              DES_PREF_COD_MUNICIPAL,
                                                              CODIGO_CNAE,
                                                              DES_CODIGO_CNAE,
                                                              VAL_BASE_ISSQN_RETIDO,
                                                              COD_PRODUTO_ANP,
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
                                                              ALIQUOTA_DIFERENCA_ICMS,
                                                              ORIGEM_ITEM,
                                                              VAL_DEDUCAO,
                                                              VAL_BASE_IPI,
                                                              ALIQUOTA_IPI,
                                                              ORDEM_COMPRA_CLIENTE,
                                                              COD_ITEM_PEDIDO_COMPRA,
                                                              VALOR_ICMSRET_ARESSARCIR,
                                                              VALOR_ICMSRET_ARECOLHER,
                                                              BASE_ICMSRET_ARESSARCIR,
                                                              BASE_ICMSRET_ARECOLHER,
                                                              VAL_ICMS_PARTIL_UF_REM,
                                                              VAL_ICMS_PARTIL_UF_DEST,
                                                              VAL_ICMS_COMB_POBREZA,
                                                              ALIQ_ICMS_UF_DESTINO,
                                                              ALIQ_ICMS_UF_ENVOLVI,
                                                              ALIQ_ICMS_COMB_POBRE,
                                                              VAL_BCICMS_UF_DEST,
                                                              VAL_INSS_RETIDO_EMPRESA,
                                                              NRO_OS_NFDESP,
                                                              ORDEM_LCTO_OS_NFDESP,
                                                              TIPO_OPERACAO,
                                                              COD_MUN_ORIG,
                                                              COD_MUN_DEST,
                                                              VAL_BC_FCP,
                                                              TIPO_SERVICO_REINF,
                                                              SERV_15_20_25_REINF,
                                                              PCT_PIS,
                                                              PCT_COFINS,
                                                              TEM_ICMSRET_ARECOLHER,
                                                              VAL_BCFCP_ST,
                                                              ALIQ_FCP_ST,
                                                              VAL_FCP_ST,
                                                              COD_EAN_GTIN,
                                                              COD_EAN_TRIB_GTIN,
                                                              VAL_ICMS_DIFERIDO,
                                                              COD_BENEF_FISCAL,
                                                              VAL_ICMS_COMO_DESCONTO,
                                                              NRO_OS_GARANTIA,
                                                              CHASSI_OS_GARANTIA,
                                                              VALOR_CUSTO_MEDIO_EL,
                                                              ESTOQUE_ATUAL_EL,
                                                              CUSTO_ESTOQUE_ATUAL_EL,
                                                              BASE_INSS_FUNRURAL,
                                                              ALIQUOTA_INSS_FUNRURAL,
	                                                          VAL_INSS_FUNRURAL,
	                                                          BASE_RAT_FUNRURAL,
                                                              ALIQUOTA_RAT_FUNRURAL,
	                                                          VAL_RAT_FUNRURAL,
	                                                          BASE_SENAR_FUNRURAL,
                                                              ALIQUOTA_SENAR_FUNRURAL,
	                                                          VAL_SENAR_FUNRURAL,
                                                              CHASSI_OS_NFESV)
                                                     VALUES (:Empresa,
                                                             :Revenda,
                                                             :NumeroNotaFiscal,
                                                             :SerieNotaFiscal,
                                                             :TipoTransacao,
                                                             :Contador,
                                                             :Ordem,
                                                             :CodigoItem,
                                                             :Descricao,
                                                             :Quantidade,
                                                             :ValTotalNotaItem,
                                                             :CodigoTributacao,
                                                             :Calculado,
                                                             :Tipo,
                                                             :IncideIrrf,
                                                             :CodfiscalOperacao,
                                                             :PerDesconto,
                                                             :ValDesconto,
                                                             :ValDescontoIrrf,
                                                             :ValEmbalagem,
                                                             :ValFrete,
                                                             :ValIsento,
                                                             :ValOutros,
                                                             :ValInssRetido,
                                                             :ValFretePf,
                                                             :ValSeguro,
                                                             :ValIpi,
                                                             :AliquotaIcms,
                                                             :BaseIcms,
                                                             :ValIcms,
                                                             :ValBaseIcmRetido,
                                                             :ValIcmsRetido,
                                                             :BasePis,
                                                             :ValPis,
                                                             :AliquotaIssqn,
                                                             :BaseIssqn,
                                                             :ValIssqn,
                                                             :BaseCofins,
                                                             :ValCofins,
                                                             :ValCsll,
                                                             :ValPisSubtributaria,
                                                             :ValCofinsSubtributaria,
                                                             :ValBasePcc,
                                                             :ValIssRetido,
                                                             :TipoItem,
                                                             :Categoria,
                                                             :CodMunicipalServico,
                                                             :ValEncargosFinanceiros,
                                                             :BaseIcmsAuxOutros,
                                                             :ValorIcmsAuxOutros,
                                                             :AliqIcmsAuxOutros,
                                                             :DiferencaIcmsReduzido,
                                                             :NroOsNfesv,
                                                             :SecaoOficina,
                                                             :PosicaoFiscal,
                                                             :BaseIcmsFsee,
                                                             :ValIsentoFsee,
                                                             :ValOutrosFsee,
                                                             :DiferIcmsReduzFsee,
                                                             :ValIcmsFreteSeguro,
                                                             :BcOperPropria,
                                                             :ValIcmsOperPropria,
                                                             :PrefCodMunicipal,
                                                             :CalcularPisstCofinsstCsll,
                                                             :PctBaseInss,
                                                             :BaseInss,
                                                             :UnidadeMedida,
                                                             :DesPrefCodMunicipal,
                                                             :CodigoCnae,
                                                             :DesCodigoCnae,
                                                             :ValBaseIssqnRetido,
                                                             :CodProdutoAnp,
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
                                                             :AliquotaDiferencaIcms,
                                                             :OrigemItem,
                                                             :ValDeducao,
                                                             :ValBaseIpi,
                                                             :AliquotaIpi,
                                                             :OrdemCompraCliente,
                                                             :CodItemPedidoCompra,
                                                             :ValorIcmsretAressarcir,
                                                             :ValorIcmsretArecolher,
                                                             :BaseIcmsretAressarcir,
                                                             :BaseIcmsretArecolher,
                                                             :ValIcmsPartilUfRem,
                                                             :ValIcmsPartilUfDest,
                                                             :ValIcmsCombPobreza,
                                                             :AliqIcmsUfDestino,
                                                             :AliqIcmsUfEnvolvi,
                                                             :AliqIcmsCombPobre,
                                                             :ValBcicmsUfDest,
                                                             :ValInssRetidoEmpresa,
                                                             :NroOsNfdesp,
                                                             :OrdemLctoOsNfdesp,
                                                             :TipoOperacao,
                                                             :CodMunOrig,
                                                             :CodMunDest,
                                                             :ValBcFcp,
                                                             :TipoServicoReinf,
                                                             :Serv152025Reinf,
                                                             :PctPis,
                                                             :PctCofins,
                                                             :TemIcmsretArecolher,
                                                             :ValBcfcpSt,
                                                             :AliqFcpSt,
                                                             :ValFcpSt,
                                                             :CodEanGtin,
                                                             :CodEanTribGtin,
                                                             :ValIcmsDiferido,
                                                             :CodBenefFiscal,
                                                             :ValIcmsComoDesconto,
                                                             :NroOsGarantia,
                                                             :ChassiOsGarantia,
                                                             :ValorCustoMedioEL,
                                                             :EstoqueAtualEL,
                                                             :CustoEstoqueAtualEL,
                                                             :InssBase,
                                                             :InssAliq,
                                                             :InssValor,
                                                             :RatBase,
                                                             :RatAliq,
                                                             :RatValor,
                                                             :SenarBase,
                                                             :SenarAliq,
                                                             :SenarValor,
                                                             :ChassiOsNfEntSaiVei)";
            #endregion

            // Execute returns the affected-row count. Zero means nothing was written: for example,
            // the database accepted the statement but inserted no row. Errors raised by the
            // database are not caught here, so they reach the caller as exceptions and never as
            // the second message.
            if (DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro gravado com sucesso";
            else
                return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Reports whether a line with this exact seven-part key already exists. The COUNT over the
        /// full key gives 0 or more; anything above 0 becomes true. For example, company 1, branch
        /// 2, note 1500, series "1", type "S", counter 1 and order 3 returns true once a line with
        /// ordem 3 has been stored under that note and counter. Passing the transaction lets the
        /// check see rows that an uncommitted insert in the same transaction has already written.
        /// </summary>
        public bool ItemJaIncluido(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador, int ordem, IDbTransaction transaction = null)
        {
            #region SELECT
            // The WHERE covers every key column, including ORDEM, so the result depends on one
            // specific line. Rows that differ only in counter or order do not count.
            var sql = @"select count(ORDEM)
                           from FAT_MOVIMENTO_DESC_LIVRE
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                            and SERIE_NOTA_FISCAL = :serieNotaFiscal
                            and TIPO_TRANSACAO = :tipoTransacao                                          
                            and CONTADOR = :contador
                            and ORDEM = :ordem";
            #endregion

            // The anonymous object supplies one value per placeholder. ObterScalar<int> reads the
            // single COUNT cell, and the comparison with zero turns it into the boolean result.
            return DbContext.ObterScalar<int>(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                NumeroNotaFiscal = numeroNotaFiscal,
                SerieNotaFiscal = serieNotaFiscal,
                TipoTransacao = tipoTransacao,
                Contador = contador,
                Ordem = ordem
            }, transaction) > 0;
        }

        /// <summary>
        /// Adds a line coming from a NotasDespesasDescLivreModel, refusing duplicates first. The
        /// check and the insert are two separate statements run without a transaction. The method
        /// returns a fixed success string once the insert statement has run. Any database error
        /// surfaces as an exception instead.
        /// </summary>
        public string NovoMovimentoDescLivre(NotasDespesasDescLivreModel notasDespesasDescLivre)
        {
            // Uses the note's own seven key fields. If a line with the same ordem already exists
            // under this note and counter, the method stops with a BeltaroException that names the
            // ordem and carries 400. Nothing is inserted in that case.
            if (ItemJaIncluido(notasDespesasDescLivre.Empresa, notasDespesasDescLivre.Revenda, notasDespesasDescLivre.NumeroNotaFiscal, notasDespesasDescLivre.SerieNotaFiscal, notasDespesasDescLivre.TipoTransacao, notasDespesasDescLivre.Contador, notasDespesasDescLivre.Ordem))
                throw new BeltaroException($"Item com ordem [{notasDespesasDescLivre.Ordem}] já foi incluído nessa nota fiscal", null, 400);

            // Writes only the subset of columns that the expense-note model supplies. Every other
            // column, for example NRO_OS_NFESV or the NFE import fields, gets the table default or
            // NULL. Placeholder names follow that model's own property names, such as
            // ValorTotalNotaItem and NroOsNfDespesa, not the names used by
            // CriaRegistroFatMovimentoDescLivre. Columns and placeholders pair by position, so
            // both lists must stay aligned.
            var query = @"INSERT INTO FAT_MOVIMENTO_DESC_LIVRE(EMPRESA,
                                                                 REVENDA,
                                                                 NUMERO_NOTA_FISCAL,
                                                                 SERIE_NOTA_FISCAL,
                                                                 TIPO_TRANSACAO,
                                                                 CONTADOR,
                                                                 ORDEM,
                                                                 QUANTIDADE,
                                                                 VAL_TOTAL_NOTA_ITEM,
                                                                 CODIGO_TRIBUTACAO,
                                                                 DESCRICAO,
                                                                 TIPO,
                                                                 CODIGO_ITEM,
                                                                 CALCULADO,
                                                                 CODFISCAL_OPERACAO,
                                                                 VAL_DESCONTO,
                                                                 VAL_DESCONTO_IRRF,
                                                                 VAL_EMBALAGEM,
                                                                 VAL_FRETE,
                                                                 VAL_FRETE_PF,
                                                                 VAL_SEGURO,
                                                                 VAL_IPI,
                                                                 ALIQUOTA_ICMS,
                                                                 BASE_ICMS,
                                                                 VAL_ICMS,
                                                                 VAL_BASE_ICM_RETIDO,
                                                                 VAL_ICMS_RETIDO,
                                                                 BASE_PIS,
                                                                 PCT_PIS,
                                                                 VAL_PIS,
                                                                 ALIQUOTA_ISSQN,
                                                                 BASE_ISSQN,
                                                                 VAL_ISSQN,
                                                                 BASE_COFINS,
                                                                 PCT_COFINS,
                                                                 VAL_COFINS,
                                                                 VAL_ISENTO,
                                                                 VAL_OUTROS,
                                                                 VAL_INSS_RETIDO,
                                                                 INCIDE_IRRF,
                                                                 VAL_PIS_SUBTRIBUTARIA,
                                                                 VAL_COFINS_SUBTRIBUTARIA,
                                                                 VAL_CSLL,
                                                                 VAL_BASE_ISSQN_RETIDO,
                                                                 VAL_ISS_RETIDO,
                                                                 TIPO_ITEM,
                                                                 CATEGORIA,
                                                                 DIFERENCA_ICMS_REDUZIDO,
                                                                 SECAO_OFICINA,
                                                                 BC_OPER_PROPRIA,
                                                                 VAL_ICMS_OPER_PROPRIA,
                                                                 COD_MUN_ORIG,
                                                                 COD_MUN_DEST,
                                                                 VAL_DEDUCAO,
                                                                 PREF_COD_MUNICIPAL,
                                                                 DES_PREF_COD_MUNICIPAL,
                                                                 VAL_INSS_RETIDO_EMPRESA,
                                                                 NRO_OS_NFDESP,
                                                                 ORDEM_LCTO_OS_NFDESP,
                                                                 TIPO_SERVICO_REINF,
                                                                 SERV_15_20_25_REINF,
                                                                 BASE_INSS,
                                                                 UNIDADE_MEDIDA,
                                                                 ALIQUOTA_DIFERENCA_ICMS,
                                                                 POSICAO_FISCAL,
                                                                 BASE_ICMS_AUX_OUTROS,
                                                                 ALIQ_ICMS_AUX_OUTROS,
                                                                 VALOR_ICMS_AUX_OUTROS,
                                                                 ORIGEM_ITEM,
                                                                 VAL_ENCARGOS_FINANCEIROS,
                                                                 BASE_ICMS_FSEE,
                                                                 VAL_ICMS_FRETE_SEGURO,
                                                                 VAL_ISENTO_FSEE,
                                                                 VAL_OUTROS_FSEE,
                                                                 DIFER_ICMS_REDUZ_FSEE,
                                                                 BASE_ICMSRET_ARECOLHER,
                                                                 VALOR_ICMSRET_ARECOLHER,
                                                                 BASE_ICMSRET_ARESSARCIR,
                                                                 VALOR_ICMSRET_ARESSARCIR,
                                                                 VAL_BCFCP_ST,
                                                                 ALIQ_FCP_ST,
                                                                 VAL_FCP_ST
                                                                 )
                                                          VALUES(:Empresa,
                                                                 :Revenda,
                                                                 :NumeroNotaFiscal,
                                                                 :SerieNotaFiscal,
                                                                 :TipoTransacao,
                                                                 :Contador,
                                                                 :Ordem,
                                                                 :Quantidade,
                                                                 :ValorTotalNotaItem,
                                                                 :CodigoTributacao,
                                                                 :Descricao,
                                                                 :Tipo,
                                                                 :CodigoItem,
                                                                 :Calculado,
                                                                 :CodigoFiscalOperacao,
                                                                 :ValorDesconto,
                                                                 :ValorDescontoIrrf,
                                                                 :ValorEmbalagem,
                                                                 :ValorFrete,
                                                                 :ValorFretePf,
                                                                 :ValorSeguro,
                                                                 :ValorIpi,
                                                                 :AliquotaIcms,
                                                                 :BaseIcms,
                                                                 :ValorIcms,
                                                                 :ValorBaseIcmsRetido,
                                                                 :ValorIcmsRetido,
                                                                 :BasePis,
                                                                 :PercentualPis,
                                                                 :ValorPis,
                                                                 :AliquotaIssqn,
                                                                 :BaseIssqn,
                                                                 :ValorIssqn,
                                                                 :BaseCofins,
                                                                 :PercentualCofins,
                                                                 :ValorCofins,
                                                                 :ValorIsento,
                                                                 :ValorOutros,
                                                                 :ValorInssRetido,
                                                                 :IncideIrrf,
                                                                 :ValorPisSubTributaria,
                                                                 :ValorCofinsSubTributaria,
                                                                 :ValorCsll,
                                                                 :ValorBaseIssqnRetido,
                                                                 :ValorIssRetido,
                                                                 :TipoItem,
                                                                 :Categoria,
                                                                 :DiferencaIcmsReduzido,
                                                                 :SecaoOficina,
                                                                 :BcOperPropria,
                                                                 :ValorIcmsOperPropria,
                                                                 :CodMunOrig,
                                                                 :CodMunDest,
                                                                 :ValDeducao,
                                                                 :PrefCodMunicipal,
                                                                 :DesPrefCodMunicipal,
                                                                 :ValorInssRetidoEmpresa,
                                                                 :NroOsNfDespesa,
                                                                 :OrdemLctoOsNfDespesa,
                                                                 :TipoServicoReinf,
                                                                 :ServReinf,
                                                                 :BaseInss,
                                                                 :UnidadeMedida,
                                                                 :AliquotaDiferencaIcms,
                                                                 :PosicaoFiscal,
                                                                 :BaseIcmsAuxOutros,
                                                                 :AliquotaIcmsAuxOutros,
                                                                 :ValorIcmsAuxOutros,
                                                                 :OrigemItem,
                                                                 :ValorEncargosFinanceiros,
                                                                 :BaseIcmsFsee,
                                                                 :ValorIcmsFreteSeguro,
                                                                 :ValorIsentoFsee,
                                                                 :ValorOutrosFsee,
                                                                 :DiferencaIcmsReduzFsee,
                                                                 :BaseIcmsRetidoRecolher,
                                                                 :ValorIcmsRetidoRecolher,
                                                                 :BaseIcmsRetidoRessarcir,
                                                                 :ValorIcmsRetidoRessarcir,
                                                                 :BaseCalcFcpSt,
                                                                 :AliquotaFcpSt,
                                                                 :ValorFcpSt
                                                                 )";

            // The affected-row count is not inspected, unlike CriaRegistroFatMovimentoDescLivre.
            // The success message below is returned whenever Execute completes without throwing.
            DbContext.Execute(query, notasDespesasDescLivre);

            // Fixed text sent back to the caller. It carries no row count or key.
            return "Item incluído com sucesso";
        }

        /// <summary>
        /// Deletes lines of one note under one counter and returns how many rows went. The filter's
        /// Ordem decides the scope. A positive Ordem removes that single line. Zero or a negative
        /// value removes every line of the note for that counter. For example, Ordem = 0 on a note
        /// with five lines returns 5, while Ordem = 2 returns 1 or 0. The optional transaction lets
        /// the delete be rolled back with other work.
        /// </summary>
        public int DeletaRegistroFatMovimentoDescLivre(DeletaRegistroFatMovimentoDescLivreRequestModel pFiltro, IDbTransaction transaction = null)
        {
            #region Delete
            // These six conditions always apply, so the delete can never reach another note or
            // another counter. The ORDEM condition is added only below.
            var query = @"DELETE FROM FAT_MOVIMENTO_DESC_LIVRE
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                           AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
                           AND TIPO_TRANSACAO = :TipoTransacao
                           AND CONTADOR = :Contador";

            // The ORDEM condition is appended after the fixed WHERE. The placeholder is only
            // present in the text when Ordem > 0. In the zero case, the Ordem value on the filter
            // is simply unused.
            if (pFiltro.Ordem > 0)
                query += $" AND ORDEM = :Ordem";
            #endregion

            // Executes with the filter object itself as the parameter source. Its property names
            // must match Empresa, Revenda, NumeroNotaFiscal, SerieNotaFiscal, TipoTransacao,
            // Contador and, when used, Ordem.
            return DbContext.Execute(query, pFiltro, transaction);
        }

        /// <summary>
        /// Subtracts amounts already taken by a work-order print from the lines that match a note
        /// and an item code. The statement is built in three stages: a fixed SET part, optional tax
        /// fragments, then the WHERE. The order matters because each fragment starts with a comma
        /// that continues the SET list, and the WHERE must come last. tipoNota selects which
        /// service or parts amounts apply. incideIssRetido and calculaIssQnRetidoFm only matter for
        /// the retained-ISS part.
        /// </summary>
        public void AtualizaFatMovimentoDescLivreImprimeOs(AtualizaFatMovimentoDescLivreImprimeOs request, string tipoNota, string calculaIssQnRetidoFm, char incideIssRetido, IDbTransaction transaction = null)
        {
            #region update
            // Values are reduced relative to what is stored, not set to new totals. The one
            // exception is CODIGO_TRIBUTACAO and INDTOT, which are overwritten. Example:
            // VAL_TOTAL_NOTA_ITEM 500 with ValTotal 100 and ValDesconto 20 becomes 500 - (100 +
            // 20) = 380. Running the same request twice subtracts twice. The text ends without a
            // trailing comma so each appended fragment can begin with its own.
            var query = @" UPDATE FAT_MOVIMENTO_DESC_LIVRE set QUANTIDADE = (QUANTIDADE - :Quantidade),
                                                            VAL_TOTAL_NOTA_ITEM = (VAL_TOTAL_NOTA_ITEM - (:ValTotal + :ValDesconto)),
                                                            VAL_IPI = (VAL_IPI - :ValIpi),
                                                            CODIGO_TRIBUTACAO = :CodTributacaoCfo,
                                                            INDTOT = :IndTotal ";

            // The PCC block is entered if either base, services or parts, is positive. A request
            // with both bases at zero leaves the PIS/COFINS substitution, CSLL and PCC base
            // columns untouched whatever tipoNota is.
            if (request.ValBasePccServicos > 0 || request.ValBasePccPecas > 0)//Calcula PCC Não Forçado
            {
                // For "S" only the service amounts are subtracted. For example, VAL_CSLL 30 with
                // ValCsllServicos 10 becomes 20, and the parts values in the request are ignored.
                if (tipoNota == "S")
                {
                    // Each line subtracts one request field from the matching column. The leading
                    // comma joins this fragment to the SET list built above.
                    query += @" , VAL_PIS_SUBTRIBUTARIA = (VAL_PIS_SUBTRIBUTARIA - :ValPisServicos)
                              , VAL_COFINS_SUBTRIBUTARIA = (VAL_COFINS_SUBTRIBUTARIA - :ValCofinsServicos)
                              , VAL_CSLL = (VAL_CSLL - :ValCsllServicos)
                              , VAL_BASE_PCC = (VAL_BASE_PCC - :ValBasePccServicos)";
                }
                else if (tipoNota == "I")
                {
                    // For "I" only the parts amounts are subtracted, mirroring the service branch
                    // with the Pecas fields.
                    query += @" , VAL_PIS_SUBTRIBUTARIA = (VAL_PIS_SUBTRIBUTARIA - :ValPisPecas)
                              , VAL_COFINS_SUBTRIBUTARIA = (VAL_COFINS_SUBTRIBUTARIA - :ValCofinsPecas)
                              , VAL_CSLL = (VAL_CSLL - :ValCsllPecas)
                              , VAL_BASE_PCC = (VAL_BASE_PCC - :ValBasePccPecas)";
                }
                else if (tipoNota == "N")
                {
                    // For "N" both components are subtracted at once. For example,
                    // VAL_PIS_SUBTRIBUTARIA 50 with ValPisServicos 10 and ValPisPecas 5 becomes 50
                    // - (10 + 5) = 35. Any tipoNota other than "S", "I" or "N" falls through all
                    // three branches and adds nothing.
                    query += @" , VAL_PIS_SUBTRIBUTARIA = (VAL_PIS_SUBTRIBUTARIA - (:ValPisServicos + :ValPisPecas))
                              , VAL_COFINS_SUBTRIBUTARIA = (VAL_COFINS_SUBTRIBUTARIA - (:ValCofinsServicos + :ValCofinsPecas))
                              , VAL_CSLL = (VAL_CSLL - (:ValCsllServicos + :ValCsllPecas))
                              , VAL_BASE_PCC = (VAL_BASE_PCC - (:ValBasePccServicos + :ValBasePccPecas))";
                }
            }

            // Retained-ISS reduction needs a service note ("S") and a positive TotalIssRetido.
            // Parts notes, mixed notes and zero totals skip it entirely.
            if (tipoNota == "S" && request.TotalIssRetido > 0) //Retido forçado
            {
                // Within a service note, either flag set to "S" is enough. incideIssRetido is
                // compared as a char and calculaIssQnRetidoFm as a string, so each must be exactly
                // upper-case S.
                if(incideIssRetido == 'S' || calculaIssQnRetidoFm == "S")
                {
                    // Reduces the retained ISS by the total and the retained ISSQN base by the
                    // same ValTotal + ValDesconto used for VAL_TOTAL_NOTA_ITEM above. That keeps
                    // the base in step with the item total, for example 100 + 20 = 120 removed
                    // from both.
                    query += @" , VAL_ISS_RETIDO = (VAL_ISS_RETIDO - :TotalIssRetido),
                            VAL_BASE_ISSQN_RETIDO = (VAL_BASE_ISSQN_RETIDO - (:ValTotal + :ValDesconto))";
                }
            }

            // Matches on note key and CODIGO_ITEM, without CONTADOR or ORDEM. Every line of this
            // note that carries the item code, under any counter, receives the same subtraction.
            query += @" WHERE EMPRESA = :Empresa
                        and REVENDA = :Revenda
                        and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                        and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                        and TIPO_TRANSACAO = :TipoTransacao
                        and CODIGO_ITEM = :CodigoItem";

            #endregion

            // The request object supplies every placeholder, including those of fragments that
            // were not appended. The affected-row count is discarded, so a request that matches no
            // line completes silently.
            DbContext.Execute(query, request, transaction);
        }

        /// <summary>
        /// Tells whether a vehicle OS number is already linked to a note line whose header in
        /// FAT_MOVIMENTO_CAPA has STATUS 'F' or 'A'. The line's header must exist through the join,
        /// so lines without one, or with any other status, are not counted.
        /// </summary>
        public bool ExisteNFEntradaVeiculoOS(int pEmpresa, int pRevenda, int pNroOs)
        {
            // ExisteRegistro from the base class receives the FROM text, the WHERE text and the
            // parameters separately, and its boolean is returned unchanged. The join uses all six
            // header key columns (everything but ORDEM), so each line is paired with the header of
            // its own note and counter.
            return ExisteRegistro(
                 @"FAT_MOVIMENTO_DESC_LIVRE FMDL inner join FAT_MOVIMENTO_CAPA FMC on 
                                                (FMDL.EMPRESA = FMC.EMPRESA
                                                    and FMDL.REVENDA = FMC.REVENDA
                                                    and FMDL.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                    and FMDL.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                    and FMDL.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                    and FMDL.CONTADOR = FMC.CONTADOR)",
                 @"FMDL.EMPRESA = :Empresa
                                                and FMDL.REVENDA = :Revenda
                                                and FMDL.NRO_OS_NFESV = :NroOS
                                                and FMC.STATUS in ('F', 'A')",
                 new
                 {
                     Empresa = pEmpresa,
                     Revenda = pRevenda,
                     NroOS = pNroOs
                 });
        }

        /// <summary>
        /// Stamps an OS number into NRO_OS_NFESV for every line of one note and counter. ORDEM is
        /// not in the WHERE, so all lines receive the same number. A line that already had another
        /// OS number is overwritten.
        /// </summary>
        public void AtualizaNFEntradaVeiculoOS(int pEmpresa, int pRevenda, long pNumeroNotaFiscal, string pSerieNotaFiscal, string pTipoTransacao, int pContador, int pNroOs)
        {
            // Named placeholders are filled from the anonymous object below. The order of the
            // properties there does not have to follow the SQL text.
            var query = @"Update FAT_MOVIMENTO_DESC_LIVRE Set NRO_OS_NFESV = :NroOs
                                 Where EMPRESA = :Empresa
                                        and REVENDA = :Revenda
                                        and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                        and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                        and TIPO_TRANSACAO = :TipoTransacao
                                        and CONTADOR = :Contador";

            // Runs without a transaction parameter and ignores the row count. If no line matches
            // the key, nothing changes and no error is raised.
            DbContext.Execute(query, new
            {
                NroOs = pNroOs,
                Empresa = pEmpresa,
                Revenda = pRevenda,
                NumeroNotaFiscal = pNumeroNotaFiscal,
                SerieNotaFiscal = pSerieNotaFiscal,
                TipoTransacao = pTipoTransacao,
                Contador = pContador
            });
        }

        /// <summary>
        /// Returns the sum of VAL_TOTAL_NOTA_ITEM over all lines of one note and counter. For
        /// example, lines of 100, 250 and 50 give 400. Lines are not filtered by ORDEM, CALCULADO
        /// or any type, so every line counts.
        /// </summary>
        public decimal ObterTotalNotaItem(int pEmpresa, int pRevenda, long pNumeroNotaFiscal, string pSerieNotaFiscal, string pTipoTransacao, int pContador)
        {
            // ObterScalar<decimal> reads the single SUM cell. The key parameters use the same six
            // columns as the delete and the counter-wide update, so the total always reflects
            // exactly the lines those operations touch.
            return DbContext.ObterScalar<decimal>(@"Select sum(VAL_TOTAL_NOTA_ITEM) 
                                                     From FAT_MOVIMENTO_DESC_LIVRE
                                                     Where EMPRESA = :Empresa
                                                        and REVENDA = :Revenda
                                                        and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                                        and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                                        and TIPO_TRANSACAO = :TipoTransacao
                                                        and CONTADOR = :Contador",
                                                     new
                                                     {
                                                         Empresa = pEmpresa,
                                                         Revenda = pRevenda,
                                                         NumeroNotaFiscal = pNumeroNotaFiscal,
                                                         SerieNotaFiscal = pSerieNotaFiscal,
                                                         TipoTransacao = pTipoTransacao,
                                                         Contador = pContador
                                                     });
        }

        /// <summary>
        /// Rewrites the PIS and COFINS base, value and percentage of one line identified by its
        /// full key, including ORDEM. All six columns are replaced with the model's values, with no
        /// subtraction. Nothing is checked before the write and no result is returned.
        /// </summary>
        public void AtualizaImpostoDescLivre(AtualizaImpostoDescLivreModel model)
        {
            // Only these six tax columns change. Every other column of the line keeps its stored
            // value, unlike AtualizaFatMovDescLivre, which rewrites the whole line.
            var query = @"update FAT_MOVIMENTO_DESC_LIVRE 
                           set 
                               BASE_PIS = :BasePis,
                               BASE_COFINS = :BaseCofins,
                               VAL_PIS = :ValPis,
                               VAL_COFINS = :ValCofins,
                               PCT_PIS     = :PctPis,
                               PCT_COFINS  = :PctCofins
                           where EMPRESA = :Empresa
                           AND   REVENDA = :Revenda
                           AND   TIPO_TRANSACAO = :TipoTransacao
                           AND   NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                           AND   SERIE_NOTA_FISCAL = :SerieNotaFiscal
                           AND   CONTADOR = :Contador
                           AND   ORDEM = :Ordem ";

            // Runs outside any caller transaction. A matching failure (no such line) leaves the
            // table unchanged without signalling it.
            DbContext.Execute(query, model);
        }

        /// <summary>
        /// Lists every stored line of one note and counter as full FatMovimentoDescLivreModel
        /// objects, sorted by ORDEM. Validation runs before any SQL. A zero key field or blank
        /// series or type stops the call with a BeltaroException. Contador is not checked and is
        /// bound as given.
        /// </summary>
        public List<FatMovimentoDescLivreModel> ObterListaItensNaNotaFiscal(FatMovimentoDescLivreBaseModel pFiltro)
        {
            #region Validação de parâmetros
            // Copies the three numeric keys into the validation model. ValidationParameter only
            // rejects values that are present and equal to zero.
            ValidationParameter(new ValidationParameterFatMovimentoDescLivreRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal
            });

            // Whitespace-only series is treated as missing, the same as null or empty.
            if (string.IsNullOrWhiteSpace(pFiltro.SerieNotaFiscal))
                throw new BeltaroException("Nenhuma série da nota fiscal informada!");

            // Same rule for the transaction type. Both checks run after the numeric ones, so a
            // call with a zero company reports the company first.
            if (string.IsNullOrWhiteSpace(pFiltro.TipoTransacao))
                throw new BeltaroException("Nenhum tipo transação informada!");
            #endregion

            #region select

            // Each column is aliased to the property name of FatMovimentoDescLivreModel so the
            // mapper can fill it by name. An alias that does not match a property leaves that
            // property at its default. This list also reads columns that
            // CriaRegistroFatMovimentoDescLivre never writes, such as the "ULT_COMPRA", "SEM_ICMS"
            // and IRRF fields, which AtualizaFatMovDescLivre does set.
            var select = @"SELECT EMPRESA Empresa
	                                ,REVENDA Revenda
	                                ,NUMERO_NOTA_FISCAL NumeroNotaFiscal
	                                ,SERIE_NOTA_FISCAL SerieNotaFiscal
	                                ,TIPO_TRANSACAO TipoTransacao
	                                ,CONTADOR Contador
	                                ,ORDEM Ordem
	                                ,CODIGO_ITEM CodigoItem
	                                ,DESCRICAO Descricao
	                                ,QUANTIDADE Quantidade
	                                ,VAL_TOTAL_NOTA_ITEM ValTotalNotaItem
	                                ,CODIGO_TRIBUTACAO CodigoTributacao
	                                ,CALCULADO Calculado
	                                ,TIPO Tipo
	                                ,INCIDE_IRRF IncideIrrf
	                                ,CODFISCAL_OPERACAO CodfiscalOperacao
	                                ,PER_DESCONTO PerDesconto
	                                ,VAL_DESCONTO ValDesconto
	                                ,VAL_DESCONTO_IRRF ValDescontoIrrf
	                                ,VAL_EMBALAGEM ValEmbalagem
	                                ,VAL_FRETE ValFrete
	                                ,VAL_ISENTO ValIsento
	                                ,VAL_OUTROS ValOutros
	                                ,VAL_INSS_RETIDO ValInssRetido
	                                ,VAL_FRETE_PF ValFretePf
	                                ,VAL_SEGURO ValSeguro
	                                ,VAL_IPI ValIpi
	                                ,ALIQUOTA_ICMS AliquotaIcms
	                                ,BASE_ICMS BaseIcms
	                                ,VAL_ICMS ValIcms
	                                ,VAL_BASE_ICM_RETIDO ValBaseIcmRetido
	                                ,VAL_ICMS_RETIDO ValIcmsRetido
	                                ,BASE_PIS BasePis
	                                ,VAL_PIS ValPis
	                                ,ALIQUOTA_ISSQN AliquotaIssqn
	                                ,BASE_ISSQN BaseIssqn
	                                ,VAL_ISSQN ValIssqn
	                                ,BASE_COFINS BaseCofins
	                                ,VAL_COFINS ValCofins
	                                ,VAL_CSLL ValCsll
	                                ,VAL_PIS_SUBTRIBUTARIA ValPisSubtributaria
	                                ,VAL_COFINS_SUBTRIBUTARIA ValCofinsSubtributaria
	                                ,VAL_BASE_PCC ValBasePcc
	                                ,VAL_ISS_RETIDO ValIssRetido
	                                ,TIPO_ITEM TipoItem
	                                ,CATEGORIA Categoria
	                                ,COD_MUNICIPAL_SERVICO CodMunicipalServico
	                                ,VAL_ENCARGOS_FINANCEIROS ValEncargosFinanceiros
	                                ,BASE_ICMS_AUX_OUTROS BaseIcmsAuxOutros
	                                ,VALOR_ICMS_AUX_OUTROS ValorIcmsAuxOutros
	                                ,ALIQ_ICMS_AUX_OUTROS AliqIcmsAuxOutros
	                                ,DIFERENCA_ICMS_REDUZIDO DiferencaIcmsReduzido
	                                ,NRO_OS_NFESV NroOsNfesv
	                                ,SECAO_OFICINA SecaoOficina
	                                ,POSICAO_FISCAL PosicaoFiscal
	                                ,BASE_ICMS_FSEE BaseIcmsFsee
	                                ,VAL_ISENTO_FSEE ValIsentoFsee
	                                ,VAL_OUTROS_FSEE ValOutrosFsee
	                                ,DIFER_ICMS_REDUZ_FSEE DiferIcmsReduzFsee
	                                ,VAL_ICMS_FRETE_SEGURO ValIcmsFreteSeguro
	                                ,BC_OPER_PROPRIA BcOperPropria
	                                ,VAL_ICMS_OPER_PROPRIA ValIcmsOperPropria
	                                ,PREF_COD_MUNICIPAL PrefCodMunicipal
	                                ,CALCULAR_PISST_COFINSST_CSLL CalcularPisstCofinsstCsll
	                                ,PCT_BASE_INSS PctBaseInss
	                                ,BASE_INSS BaseInss
	                                ,UNIDADE_MEDIDA UnidadeMedida
	                                ,DES_PREF_COD_MUNICIPAL DesPrefCodMunicipal
	                                ,CODIGO_CNAE CodigoCnae
	                                ,DES_CODIGO_CNAE DesCodigoCnae
	                                ,VAL_BASE_ISSQN_RETIDO ValBaseIssqnRetido
	                                ,COD_PRODUTO_ANP CodProdutoAnp
	                                ,NFE_NUMERO_DI NfeNumeroDi
	                                ,NFE_DATA_DI NfeDataDi
	                                ,NFE_LOCAL_DESEMBARACO NfeLocalDesembaraco
	                                ,NFE_UF_DESEMBARACO NfeUfDesembaraco
	                                ,NFE_DATA_DESEMBARACO NfeDataDesembaraco
	                                ,NFE_COD_EXPORTADOR NfeCodExportador
	                                ,NFE_NUMERO_ADICAO NfeNumeroAdicao
	                                ,NFE_SEQ_ADICAO NfeSeqAdicao
	                                ,NFE_CODITEM_FABRICANTE NfeCoditemFabricante
	                                ,NFE_VAL_DESC_ADICAO NfeValDescAdicao
	                                ,ALIQUOTA_DIFERENCA_ICMS AliquotaDiferencaIcms
	                                ,ORIGEM_ITEM OrigemItem
	                                ,VAL_DEDUCAO ValDeducao
	                                ,VAL_BASE_IPI ValBaseIpi
	                                ,ALIQUOTA_IPI AliquotaIpi
	                                ,ORDEM_COMPRA_CLIENTE OrdemCompraCliente
	                                ,COD_ITEM_PEDIDO_COMPRA CodItemPedidoCompra
	                                ,VALOR_ICMSRET_ARESSARCIR ValorIcmsretAressarcir
	                                ,VALOR_ICMSRET_ARECOLHER ValorIcmsretArecolher
	                                ,BASE_ICMSRET_ARESSARCIR BaseIcmsretAressarcir
	                                ,BASE_ICMSRET_ARECOLHER BaseIcmsretArecolher
	                                ,VAL_ICMS_PARTIL_UF_REM ValIcmsPartilUfRem
	                                ,VAL_ICMS_PARTIL_UF_DEST ValIcmsPartilUfDest
	                                ,VAL_ICMS_COMB_POBREZA ValIcmsCombPobreza
	                                ,ALIQ_ICMS_UF_DESTINO AliqIcmsUfDestino
	                                ,ALIQ_ICMS_UF_ENVOLVI AliqIcmsUfEnvolvi
	                                ,ALIQ_ICMS_COMB_POBRE AliqIcmsCombPobre
	                                ,VAL_BCICMS_UF_DEST ValBcicmsUfDest
	                                ,VAL_INSS_RETIDO_EMPRESA ValInssRetidoEmpresa
	                                ,NRO_OS_NFDESP NroOsNfdesp
	                                ,ORDEM_LCTO_OS_NFDESP OrdemLctoOsNfdesp
	                                ,TIPO_OPERACAO TipoOperacao
	                                ,COD_MUN_ORIG CodMunOrig
	                                ,COD_MUN_DEST CodMunDest
	                                ,VAL_BC_FCP ValBcFcp
	                                ,TIPO_SERVICO_REINF TipoServicoReinf
	                                ,SERV_15_20_25_REINF Serv152025Reinf
	                                ,PCT_PIS PctPis
	                                ,PCT_COFINS PctCofins
	                                ,TEM_ICMSRET_ARECOLHER TemIcmsretArecolher
	                                ,VAL_BCFCP_ST ValBcfcpSt
	                                ,ALIQ_FCP_ST AliqFcpSt
	                                ,VAL_FCP_ST ValFcpSt
	                                ,COD_EAN_GTIN CodEanGtin
	                                ,COD_EAN_TRIB_GTIN CodEanTribGtin
	                                ,VAL_ICMS_DIFERIDO ValIcmsDiferido
	                                ,COD_BENEF_FISCAL CodBenefFiscal
	                                ,VAL_ICMS_COMO_DESCONTO ValIcmsComoDesconto
	                                ,NRO_OS_GARANTIA NroOsGarantia
	                                ,CHASSI_OS_GARANTIA ChassiOsGarantia
	                                ,BASE_ICMS_ULT_COMPRA BaseIcmsUltCompra
	                                ,ALIQ_ICMS_ULT_COMPRA AliqIcmsUltCompra
	                                ,VAL_ICMS_ULT_COMPRA ValIcmsUltCompra
	                                ,BASE_ICMS_RET_ULT_COMPRA BaseIcmsRetUltCompra
	                                ,ALIQ_ICMS_RET_ULT_COMPRA AliqIcmsRetUltCompra
	                                ,VAL_ICMS_RET_ULT_COMPRA ValIcmsRetUltCompra
	                                ,COD_BARRA CodBarra
	                                ,COD_BARRA_TRIB CodBarraTrib
	                                ,VAL_UNITARIO_NOTA_ITEM ValUnitarioNotaItem
	                                ,BASE_PIS_SEM_ICMS BasePisSemIcms
	                                ,VAL_PIS_SEM_ICMS ValPisSemIcms
	                                ,BASE_COFINS_SEM_ICMS BaseCofinsSemIcms
	                                ,VAL_COFINS_SEM_ICMS ValCofinsSemIcms
	                                ,PCT_FCP_DIFERIDO PctFcpDiferido
	                                ,VAL_FCP_DIFERIDO ValFcpDiferido
	                                ,VAL_FCP_EFETIVO ValFcpEfetivo
	                                ,VALOR_CUSTO_MEDIO_EL ValorCustoMedioEl
	                                ,ESTOQUE_ATUAL_EL EstoqueAtualEl
	                                ,CUSTO_ESTOQUE_ATUAL_EL CustoEstoqueAtualEl
	                                ,CHASSI_OS_NFESV ChassiOsNfesv
	                                ,BASE_DIFERENCA_ICMS_REDUZIDO BaseDiferencaIcmsReduzido
	                                ,ALIQ_DIFAL_FCP AliqDifalFcp
	                                ,VAL_DIFAL_FCP ValDifalFcp
	                                ,ALIQ_FCP_OUTROS AliqFcpOutros
	                                ,VAL_BC_FCP_OUTROS ValBcFcpOutros
	                                ,VAL_FCP_OUTROS ValFcpOutros
	                                ,PCT_REDUCAO_PISCOF PctReducaoPiscof
	                                ,VAL_BCFCP_ST_ARECOLHER ValBcfcpStArecolher
	                                ,VAL_FCP_ST_ARECOLHER ValFcpStArecolher
	                                ,BASE_INSS_FUNRURAL BaseInssFunrural
	                                ,ALIQUOTA_INSS_FUNRURAL AliquotaInssFunrural
	                                ,VAL_INSS_FUNRURAL ValInssFunrural
	                                ,BASE_RAT_FUNRURAL BaseRatFunrural
	                                ,ALIQUOTA_RAT_FUNRURAL AliquotaRatFunrural
	                                ,VAL_RAT_FUNRURAL ValRatFunrural
	                                ,BASE_SENAR_FUNRURAL BaseSenarFunrural
	                                ,ALIQUOTA_SENAR_FUNRURAL AliquotaSenarFunrural
	                                ,VAL_SENAR_FUNRURAL ValSenarFunrural
	                                ,BASE_DESCONTO_IRRF BaseDescontoIrrf
	                                ,PCT_IRRF PctIrrf
	                                ,DESC_CATEGORIA_IRRF DescCategoriaIrrf
                                FROM FAT_MOVIMENTO_DESC_LIVRE
                                        WHERE EMPRESA = :Empresa
	                                        AND REVENDA = :Revenda
	                                        AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
	                                        AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
	                                        AND TIPO_TRANSACAO = :TipoTransacao
	                                        AND CONTADOR = :Contador
                                        ORDER BY ORDEM";

            #endregion

            // The filter itself supplies the six placeholders. A note with no lines produces
            // whatever ObterLista returns for an empty result; no exception is thrown here.
            return DbContext.ObterLista<FatMovimentoDescLivreModel>(select, pFiltro);
        }

        /// <summary>
        /// Same validation and key as ObterListaItensNaNotaFiscal, but reads only seven display
        /// columns: order, description, quantity, unit value, total, the CALCULADO flag and
        /// TEM_ICMSRET_ARECOLHER. Rows come back sorted by ORDEM. The result type is
        /// ObterItensNaNotaFiscalResponseModel rather than a list of full line models.
        /// </summary>
        public ObterItensNaNotaFiscalResponseModel ObterItensNaNotaFiscal(FatMovimentoDescLivreBaseModel pFiltro)
        {
            #region Validação de parâmetros
            // The numeric keys go through ValidationParameter first, so an explicit zero company,
            // branch or note number never reaches the database.
            ValidationParameter(new ValidationParameterFatMovimentoDescLivreRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal               
            });

            // Rejects a missing or blank series before the query is built.
            if (string.IsNullOrWhiteSpace(pFiltro.SerieNotaFiscal))
                throw new BeltaroException("Nenhuma série da nota fiscal informada!");

            // Rejects a missing or blank transaction type before the query is built.
            if (string.IsNullOrWhiteSpace(pFiltro.TipoTransacao))
                throw new BeltaroException("Nenhum tipo transação informada!");
            #endregion

            #region select

            // The aliases must match the response model's property names exactly for the mapper to
            // fill them. The total column is aliased ValTotalNotalItem, so the receiving property
            // has to carry that same spelling.
            var select = @"SELECT ORDEM Ordem,
                                     DESCRICAO Descricao,
                                     QUANTIDADE Quantidade,
                                     VAL_UNITARIO_NOTA_ITEM ValUnitarioNotaItem,
                                     VAL_TOTAL_NOTA_ITEM ValTotalNotalItem,
                                     CALCULADO Calculado,
                                     TEM_ICMSRET_ARECOLHER TemIcmsretArecolher
                                        FROM FAT_MOVIMENTO_DESC_LIVRE
                                        WHERE EMPRESA = :Empresa
	                                        AND REVENDA = :Revenda
	                                        AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
	                                        AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
	                                        AND TIPO_TRANSACAO = :TipoTransacao
	                                        AND CONTADOR = :Contador
                                        ORDER BY ORDEM";

            #endregion

            // DbContext.Obter maps the ordered rows into the response model using the filter's key
            // values as parameters.
            return DbContext.Obter<ObterItensNaNotaFiscalResponseModel>(select, pFiltro);
        }

        /// <summary>
        /// Overwrites every non-key column of one line with the values in pFiltro, after the same
        /// validation as the read methods. Any property left unset on the model is written as its
        /// default, so callers should load the line, change it, then pass it back. It accepts a
        /// System.Data.Common.DbTransaction, which implements IDbTransaction, so it can run inside
        /// the same transaction as the other writers.
        /// </summary>
        public string AtualizaFatMovDescLivre(FatMovimentoDescLivreModel pFiltro, System.Data.Common.DbTransaction transaction = null)
        {
            #region Validação de parâmetros
            // Zero company, branch or note number stops the update before any SQL is built.
            ValidationParameter(new ValidationParameterFatMovimentoDescLivreRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal
            });

            // A blank series would match no line anyway. Checking it here turns that case into an
            // explicit error instead of a "nothing changed" message.
            if (string.IsNullOrWhiteSpace(pFiltro.SerieNotaFiscal))
                throw new BeltaroException("Nenhuma série da nota fiscal informada!");

            // The same reasoning applies to the transaction type. A blank value ends with a
            // BeltaroException rather than a silent miss.
            if (string.IsNullOrWhiteSpace(pFiltro.TipoTransacao))
                throw new BeltaroException("Nenhum tipo transação informada!");
            #endregion

            #region UPDATE
            // The WHERE clause includes ORDEM, so only the line identified by the full key receives
            // the values from pFiltro, including DESCRICAO and the totals.
            var update = @"UPDATE FAT_MOVIMENTO_DESC_LIVRE
                            SET DESCRICAO = :Descricao 
	                            ,QUANTIDADE = :Quantidade 
	                            ,VAL_TOTAL_NOTA_ITEM = :ValTotalNotaItem 
	                            ,CODIGO_TRIBUTACAO = :CodigoTributacao 
	                            ,CALCULADO = :Calculado 
	                            ,TIPO = :Tipo 
	                            ,INCIDE_IRRF = :IncideIrrf 
	                            ,CODFISCAL_OPERACAO = :CodfiscalOperacao 
	                            ,PER_DESCONTO = :PerDesconto 
	                            ,VAL_DESCONTO = :ValDesconto 
	                            ,VAL_DESCONTO_IRRF = :ValDescontoIrrf 
	                            ,VAL_EMBALAGEM = :ValEmbalagem 
	                            ,VAL_FRETE = :ValFrete 
	                            ,VAL_ISENTO = :ValIsento 
	                            ,VAL_OUTROS = :ValOutros 
	                            ,VAL_INSS_RETIDO = :ValInssRetido 
	                            ,VAL_FRETE_PF = :ValFretePf 
	                            ,VAL_SEGURO = :ValSeguro 
	                            ,VAL_IPI = :ValIpi 
	                            ,ALIQUOTA_ICMS = :AliquotaIcms 
	                            ,BASE_ICMS = :BaseIcms 
	                            ,VAL_ICMS = :ValIcms 
	                            ,VAL_BASE_ICM_RETIDO = :ValBaseIcmRetido 
	                            ,VAL_ICMS_RETIDO = :ValIcmsRetido 
	                            ,BASE_PIS = :BasePis 
	                            ,VAL_PIS = :ValPis 
	                            ,ALIQUOTA_ISSQN = :AliquotaIssqn 
	                            ,BASE_ISSQN = :BaseIssqn 
	                            ,VAL_ISSQN = :ValIssqn 
	                            ,BASE_COFINS = :BaseCofins 
	                            ,VAL_COFINS = :ValCofins 
	                            ,VAL_CSLL = :ValCsll 
	                            ,VAL_PIS_SUBTRIBUTARIA = :ValPisSubtributaria 
	                            ,VAL_COFINS_SUBTRIBUTARIA = :ValCofinsSubtributaria 
	                            ,VAL_BASE_PCC = :ValBasePcc 
	                            ,VAL_ISS_RETIDO = :ValIssRetido 
	                            ,TIPO_ITEM = :TipoItem 
	                            ,CATEGORIA = :Categoria 
	                            ,COD_MUNICIPAL_SERVICO = :CodMunicipalServico 
	                            ,VAL_ENCARGOS_FINANCEIROS = :ValEncargosFinanceiros 
	                            ,BASE_ICMS_AUX_OUTROS = :BaseIcmsAuxOutros 
	                            ,VALOR_ICMS_AUX_OUTROS = :ValorIcmsAuxOutros 
	                            ,ALIQ_ICMS_AUX_OUTROS = :AliqIcmsAuxOutros 
	                            ,DIFERENCA_ICMS_REDUZIDO = :DiferencaIcmsReduzido 
	                            ,NRO_OS_NFESV = :NroOsNfesv 
	                            ,SECAO_OFICINA = :SecaoOficina 
	                            ,POSICAO_FISCAL = :PosicaoFiscal 
	                            ,BASE_ICMS_FSEE = :BaseIcmsFsee 
	                            ,VAL_ISENTO_FSEE = :ValIsentoFsee 
	                            ,VAL_OUTROS_FSEE = :ValOutrosFsee 
	                            ,DIFER_ICMS_REDUZ_FSEE = :DiferIcmsReduzFsee 
	                            ,VAL_ICMS_FRETE_SEGURO = :ValIcmsFreteSeguro 
	                            ,BC_OPER_PROPRIA = :BcOperPropria 
	                            ,VAL_ICMS_OPER_PROPRIA = :ValIcmsOperPropria 
	                            ,PREF_COD_MUNICIPAL = :PrefCodMunicipal 
	                            ,CALCULAR_PISST_COFINSST_CSLL = :CalcularPisstCofinsstCsll 
	                            ,PCT_BASE_INSS = :PctBaseInss 
	                            ,BASE_INSS = :BaseInss 
	                            ,UNIDADE_MEDIDA = :UnidadeMedida 
	                            ,DES_PREF_COD_MUNICIPAL = :DesPrefCodMunicipal 
	                            ,CODIGO_CNAE = :CodigoCnae 
	                            ,DES_CODIGO_CNAE = :DesCodigoCnae 
	                            ,VAL_BASE_ISSQN_RETIDO = :ValBaseIssqnRetido 
	                            ,COD_PRODUTO_ANP = :CodProdutoAnp 
	                            ,NFE_NUMERO_DI = :NfeNumeroDi 
	                            ,NFE_DATA_DI = :NfeDataDi 
	                            ,NFE_LOCAL_DESEMBARACO = :NfeLocalDesembaraco 
	                            ,NFE_UF_DESEMBARACO = :NfeUfDesembaraco 
	                            ,NFE_DATA_DESEMBARACO = :NfeDataDesembaraco 
	                            ,NFE_COD_EXPORTADOR = :NfeCodExportador 
	                            ,NFE_NUMERO_ADICAO = :NfeNumeroAdicao 
	                            ,NFE_SEQ_ADICAO = :NfeSeqAdicao 
	                            ,NFE_CODITEM_FABRICANTE = :NfeCoditemFabricante 
	                            ,NFE_VAL_DESC_ADICAO = :NfeValDescAdicao 
	                            ,ALIQUOTA_DIFERENCA_ICMS = :AliquotaDiferencaIcms 
	                            ,ORIGEM_ITEM = :OrigemItem 
	                            ,VAL_DEDUCAO = :ValDeducao 
	                            ,VAL_BASE_IPI = :ValBaseIpi 
	                            ,ALIQUOTA_IPI = :AliquotaIpi 
	                            ,ORDEM_COMPRA_CLIENTE = :OrdemCompraCliente 
	                            ,COD_ITEM_PEDIDO_COMPRA = :CodItemPedidoCompra 
	                            ,VALOR_ICMSRET_ARESSARCIR = :ValorIcmsretAressarcir 
	                            ,VALOR_ICMSRET_ARECOLHER = :ValorIcmsretArecolher 
	                            ,BASE_ICMSRET_ARESSARCIR = :BaseIcmsretAressarcir 
	                            ,BASE_ICMSRET_ARECOLHER = :BaseIcmsretArecolher 
	                            ,VAL_ICMS_PARTIL_UF_REM = :ValIcmsPartilUfRem 
	                            ,VAL_ICMS_PARTIL_UF_DEST = :ValIcmsPartilUfDest 
	                            ,VAL_ICMS_COMB_POBREZA = :ValIcmsCombPobreza 
	                            ,ALIQ_ICMS_UF_DESTINO = :AliqIcmsUfDestino 
	                            ,ALIQ_ICMS_UF_ENVOLVI = :AliqIcmsUfEnvolvi 
	                            ,ALIQ_ICMS_COMB_POBRE = :AliqIcmsCombPobre 
	                            ,VAL_BCICMS_UF_DEST = :ValBcicmsUfDest 
	                            ,VAL_INSS_RETIDO_EMPRESA = :ValInssRetidoEmpresa 
	                            ,NRO_OS_NFDESP = :NroOsNfdesp 
	                            ,ORDEM_LCTO_OS_NFDESP = :OrdemLctoOsNfdesp 
	                            ,TIPO_OPERACAO = :TipoOperacao 
	                            ,COD_MUN_ORIG = :CodMunOrig 
	                            ,COD_MUN_DEST = :CodMunDest 
	                            ,VAL_BC_FCP = :ValBcFcp 
	                            ,TIPO_SERVICO_REINF = :TipoServicoReinf 
	                            ,SERV_15_20_25_REINF = :Serv152025Reinf 
	                            ,PCT_PIS = :PctPis 
	                            ,PCT_COFINS = :PctCofins 
	                            ,TEM_ICMSRET_ARECOLHER = :TemIcmsretArecolher 
	                            ,VAL_BCFCP_ST = :ValBcfcpSt 
	                            ,ALIQ_FCP_ST = :AliqFcpSt 
	                            ,VAL_FCP_ST = :ValFcpSt 
	                            ,COD_EAN_GTIN = :CodEanGtin 
	                            ,COD_EAN_TRIB_GTIN = :CodEanTribGtin 
	                            ,VAL_ICMS_DIFERIDO = :ValIcmsDiferido 
	                            ,COD_BENEF_FISCAL = :CodBenefFiscal 
	                            ,VAL_ICMS_COMO_DESCONTO = :ValIcmsComoDesconto 
	                            ,NRO_OS_GARANTIA = :NroOsGarantia 
	                            ,CHASSI_OS_GARANTIA = :ChassiOsGarantia 
	                            ,BASE_ICMS_ULT_COMPRA = :BaseIcmsUltCompra 
	                            ,ALIQ_ICMS_ULT_COMPRA = :AliqIcmsUltCompra 
	                            ,VAL_ICMS_ULT_COMPRA = :ValIcmsUltCompra 
	                            ,BASE_ICMS_RET_ULT_COMPRA = :BaseIcmsRetUltCompra 
	                            ,ALIQ_ICMS_RET_ULT_COMPRA = :AliqIcmsRetUltCompra 
	                            ,VAL_ICMS_RET_ULT_COMPRA = :ValIcmsRetUltCompra 
	                            ,COD_BARRA = :CodBarra 
	                            ,COD_BARRA_TRIB = :CodBarraTrib 
	                            ,VAL_UNITARIO_NOTA_ITEM = :ValUnitarioNotaItem 
	                            ,BASE_PIS_SEM_ICMS = :BasePisSemIcms 
	                            ,VAL_PIS_SEM_ICMS = :ValPisSemIcms 
	                            ,BASE_COFINS_SEM_ICMS = :BaseCofinsSemIcms 
	                            ,VAL_COFINS_SEM_ICMS = :ValCofinsSemIcms 
	                            ,PCT_FCP_DIFERIDO = :PctFcpDiferido 
	                            ,VAL_FCP_DIFERIDO = :ValFcpDiferido 
	                            ,VAL_FCP_EFETIVO = :ValFcpEfetivo 
	                            ,VALOR_CUSTO_MEDIO_EL = :ValorCustoMedioEl 
	                            ,ESTOQUE_ATUAL_EL = :EstoqueAtualEl 
	                            ,CUSTO_ESTOQUE_ATUAL_EL = :CustoEstoqueAtualEl 
	                            ,CHASSI_OS_NFESV = :ChassiOsNfesv 
	                            ,BASE_DIFERENCA_ICMS_REDUZIDO = :BaseDiferencaIcmsReduzido 
	                            ,ALIQ_DIFAL_FCP = :AliqDifalFcp 
	                            ,VAL_DIFAL_FCP = :ValDifalFcp 
	                            ,ALIQ_FCP_OUTROS = :AliqFcpOutros 
	                            ,VAL_BC_FCP_OUTROS = :ValBcFcpOutros 
	                            ,VAL_FCP_OUTROS = :ValFcpOutros 
	                            ,PCT_REDUCAO_PISCOF = :PctReducaoPiscof 
	                            ,VAL_BCFCP_ST_ARECOLHER = :ValBcfcpStArecolher 
	                            ,VAL_FCP_ST_ARECOLHER = :ValFcpStArecolher 
	                            ,BASE_INSS_FUNRURAL = :BaseInssFunrural 
	                            ,ALIQUOTA_INSS_FUNRURAL = :AliquotaInssFunrural 
	                            ,VAL_INSS_FUNRURAL = :ValInssFunrural 
	                            ,BASE_RAT_FUNRURAL = :BaseRatFunrural 
	                            ,ALIQUOTA_RAT_FUNRURAL = :AliquotaRatFunrural 
	                            ,VAL_RAT_FUNRURAL = :ValRatFunrural 
	                            ,BASE_SENAR_FUNRURAL = :BaseSenarFunrural 
	                            ,ALIQUOTA_SENAR_FUNRURAL = :AliquotaSenarFunrural 
	                            ,VAL_SENAR_FUNRURAL = :ValSenarFunrural 
	                            ,BASE_DESCONTO_IRRF = :BaseDescontoIrrf 
	                            ,PCT_IRRF = :PctIrrf 
	                            ,DESC_CATEGORIA_IRRF = :DescCategoriaIrrf 
                                 Where EMPRESA = :Empresa
                                        and REVENDA = :Revenda
                                        and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                        and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                        and TIPO_TRANSACAO = :TipoTransacao
                                        and CONTADOR = :Contador
                                        and ORDEM = :Ordem";

            #endregion

            // Execute reports affected rows. Zero means no line with this full key exists, and the
            // caller receives the second message instead of an exception.
            if (DbContext.Execute(update, pFiltro, transaction) > 0)
            {
                // Returned when at least one row was changed. The full key, including ORDEM,
                // normally identifies a single line.
                return "Registro alterado com sucesso.";
            }
            else
            {
                // Returned when the key matched no line. The table is left unchanged.
                return "Nenhum registro foi alterado.";
            }
        }

        /// <summary>
        /// Shared guard for the numeric part of the key. Each check fires only when the field has a
        /// value and that value is exactly zero. A null field passes, so callers that leave a key
        /// empty are not stopped here. A negative value also passes. For example, Empresa = 0
        /// throws with strEmpresa, while Empresa = null or 5 goes on to the next check.
        /// </summary>
        public static void ValidationParameter(ValidationParameterFatMovimentoDescLivreRequestModel pFiltro)
        {
            // The null test comes first so only an explicit zero company is rejected. The
            // exception carries only the message, without the status code used in
            // NovoMovimentoDescLivre.
            if (pFiltro.Empresa != null && pFiltro.Empresa == 0) throw new BeltaroException(strEmpresa);            
            // Checked after the company, so a request with both company and branch at zero reports
            // only the company.
            if (pFiltro.Revenda != null && pFiltro.Revenda == 0) throw new BeltaroException(strRevenda);            
            // The note number is checked last. It is the only field compared here that callers
            // elsewhere pass as long.
            if (pFiltro.NumeroNotaFiscal != null && pFiltro.NumeroNotaFiscal == 0) throw new BeltaroException(strNumeroNotaFiscal);
        }
    }
}
