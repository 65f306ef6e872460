/*
 * Describes one vehicle item of a fiscal movement as a flat record, plus five small shapes used
 * around it. The record's properties carry DataAnnotations rules and a Column attribute naming a
 * column, and it holds amounts, tax bases, rates, codes and flags for the vehicle. Apart from
 * ValTotal, ValCusto and CodfiscalOperacao, every value-type field is nullable, so a null and a
 * zero stay distinct. The five smaller classes carry no attributes: some hold identifying fields
 * such as transaction type, invoice number and series, and others carry subsets of the record's
 * values. No class here has behavior, and the attributes only take effect when a caller runs the
 * DataAnnotations validator.
 */
using MelveLin.Utils;
using System;
using System.ComponentModel.DataAnnotations;


namespace MelveLin.DTO.Models.Faturamento {
    /// <summary>
    /// Members inherited from FatMovimentoVeiculoBaseModel are not repeated here, and a property
    /// added below with the same name as one there would hide it.
    /// </summary>
    public class FatMovimentoVeiculoModel : FatMovimentoVeiculoBaseModel {

        /// <summary>
        /// ValTotal and ValCusto are non-nullable decimals, so an unset value reads as 0m, and
        /// Required, which only rejects null for these types, still accepts it.
        /// </summary>
        [Required]
        [Column("VAL_TOTAL")]
        public decimal ValTotal { get; set; }
        [Required]
        [Column("VAL_CUSTO")]
        public decimal ValCusto { get; set; }
        /// <summary>
        /// MaxLength(20) counts the string's characters and accepts null. Since Veiculo has no
        /// Required, a missing vehicle is valid, while a 21-character value fails.
        /// </summary>
        [MaxLength(20)]
        [Column("VEICULO")]
        public string Veiculo { get; set; }
        /// <summary>
        /// Range(0, 9999) is inclusive at both ends: 5102 and 9999 pass, while 10000 and -1 fail
        /// with the four-digit message. Zero, the default of an unset int, also passes, so Required
        /// adds no check here.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("CODFISCAL_OPERACAO")]
        public int CodfiscalOperacao { get; set; }
        /// <summary>
        /// From here on, amounts are decimal?, and null means no value is held, which differs from
        /// an explicit 0m. Lifted arithmetic yields null when either operand is null, so ValFrete
        /// null plus ValSeguro 10m gives null, not 10m.
        /// </summary>
        [Column("VAL_OPCIONAIS")]
        public decimal? ValOpcionais { get; set; }
        [Column("VAL_DESCONTO")]
        public decimal? ValDesconto { get; set; }
        [Column("VAL_FRETE")]
        public decimal? ValFrete { get; set; }
        [Column("VAL_SEGURO")]
        public decimal? ValSeguro { get; set; }
        [Column("VAL_ICMS")]
        public decimal? ValIcms { get; set; }
        [Column("VAL_ICMS_RETIDO")]
        public decimal? ValIcmsRetido { get; set; }
        [Column("VAL_IPI")]
        public decimal? ValIpi { get; set; }
        [Column("VAL_DEVERIA")]
        public decimal? ValDeveria { get; set; }
        [Column("VAL_BASE_PIS_SUBTRIBUTARIA")]
        public decimal? ValBasePisSubtributaria { get; set; }
        [Column("VAL_PIS_SUBTRIBUTARIA")]
        public decimal? ValPisSubtributaria { get; set; }
        [Column("VAL_BASE_ICMS_RETIDO")]
        public decimal? ValBaseIcmsRetido { get; set; }
        [Column("VAL_BASE_COFINS_SUBTRIBUTARIA")]
        public decimal? ValBaseCofinsSubtributaria { get; set; }
        [Column("VAL_COFINS_SUBTRIBUTARIA")]
        public decimal? ValCofinsSubtributaria { get; set; }
        [Column("VAL_BASE_PIS")]
        public decimal? ValBasePis { get; set; }
        [Column("VAL_BASE_COFINS")]
        public decimal? ValBaseCofins { get; set; }
        [Column("VAL_BASE_ICMS")]
        public decimal? ValBaseIcms { get; set; }
        [Column("VAL_PIS")]
        public decimal? ValPis { get; set; }
        [Column("VAL_COFINS")]
        public decimal? ValCofins { get; set; }
        /// <summary>
        /// Rates such as AliquotaIcms are double? while the amounts are decimal?, and C# has no
        /// implicit conversion between the two. Deriving a value therefore needs a cast, as in
        /// ValBaseIcms times (decimal)AliquotaIcms.
        /// </summary>
        [Column("ALIQUOTA_ICMS")]
        public double? AliquotaIcms { get; set; }
        [Column("VAL_BONIFICACAO_VEICULO")]
        public decimal? ValBonificacaoVeiculo { get; set; }
        [Column("VAL_ISENTO")]
        public decimal? ValIsento { get; set; }
        [Column("VAL_OUTROS_ICMS")]
        public decimal? ValOutrosIcms { get; set; }
        [Column("VAL_BASE_IPI")]
        public decimal? ValBaseIpi { get; set; }
        /// <summary>
        /// MaxLength(2) allows at most two characters and accepts null, so a three-character value
        /// fails.
        /// </summary>
        [MaxLength(2)]
        [Column("SITUACAO_ANTERIOR")]
        public string SituacaoAnterior { get; set; }
        [Column("REVENDA_ORIGEM_ANTERIOR")]
        public int? RevendaOrigemAnterior { get; set; }
        [Column("VAL_ENCARGOS_FINANCEIROS")]
        public decimal? ValEncargosFinanceiros { get; set; }
        [Column("BC_OPER_PROPRIA")]
        public decimal? BcOperPropria { get; set; }
        [Column("PLANO_CAPITALIZACAO")]
        public decimal? PlanoCapitalizacao { get; set; }
        [Column("VAL_ICMS_FRETE_SEGURO")]
        public decimal? ValIcmsFreteSeguro { get; set; }
        [Column("BASE_ICMS_AUX_OUTROS")]
        public decimal? BaseIcmsAuxOutros { get; set; }
        [Column("VALOR_ICMS_AUX_OUTROS")]
        public decimal? ValorIcmsAuxOutros { get; set; }
        [Column("ALIQ_ICMS_AUX_OUTROS")]
        public double? AliqIcmsAuxOutros { get; set; }
        [Column("VAL_ISS_RETIDO")]
        public decimal? ValIssRetido { get; set; }
        [Column("ALIQUOTA_ISSQN")]
        public double? AliquotaIssqn { get; set; }
        [Column("VAL_DESP_ADUANEIRA")]
        public decimal? ValDespAduaneira { get; set; }
        [Column("VAL_SERVICO_COMANDER")]
        public decimal? ValServicoComander { get; set; }
        [Column("IMPOSTO_IMPORTACAO")]
        public decimal? ImpostoImportacao { get; set; }
        [Column("BASE_ICMS_FSEE")]
        public decimal? BaseIcmsFsee { get; set; }
        [Column("VAL_ISENTO_FSEE")]
        public decimal? ValIsentoFsee { get; set; }
        [Column("VAL_OUTROS_FSEE")]
        public decimal? ValOutrosFsee { get; set; }
        [Column("VAL_ICMS_FRETE_PF")]
        public decimal? ValIcmsFretePf { get; set; }
        [Column("CODTRIBUTACAO_VEICULO")]
        public int? CodtributacaoVeiculo { get; set; }
        [Column("ICMS_DESONERADO")]
        public decimal? IcmsDesonerado { get; set; }
        [Column("VAL_BASE_MAJORACAO_COFINS")]
        public decimal? ValBaseMajoracaoCofins { get; set; }
        [Column("VAL_MAJORACAO_COFINS")]
        public decimal? ValMajoracaoCofins { get; set; }
        [Column("VAL_AFRMM")]
        public decimal? ValAfrmm { get; set; }
        [Column("VAL_ICMS_PARTIL_UF_REM")]
        public decimal? ValIcmsPartilUfRem { get; set; }
        [Column("VAL_ICMS_PARTIL_UF_DEST")]
        public decimal? ValIcmsPartilUfDest { get; set; }
        [Column("VAL_ICMS_COMB_POBREZA")]
        public decimal? ValIcmsCombPobreza { get; set; }
        [Column("ALIQ_ICMS_UF_DESTINO")]
        public double? AliqIcmsUfDestino { get; set; }
        [Column("ALIQ_ICMS_UF_ENVOLVI")]
        public double? AliqIcmsUfEnvolvi { get; set; }
        [Column("ALIQ_ICMS_COMB_POBRE")]
        public double? AliqIcmsCombPobre { get; set; }
        [Column("VAL_BCICMS_UF_DEST")]
        public decimal? ValBcicmsUfDest { get; set; }
        [Column("VAL_BASE_PCC")]
        public decimal? ValBasePcc { get; set; }
        [Column("VAL_CSLL")]
        public decimal? ValCsll { get; set; }
        [Column("VAL_DESCONTO_IRRF")]
        public decimal? ValDescontoIrrf { get; set; }
        [MaxLength(15)]
        [Column("ORDEM_COMPRA_CLIENTE")]
        public string OrdemCompraCliente { get; set; }
        [Column("ID_REQUISICAO_VENDA")]
        public long? IdRequisicaoVenda { get; set; }
        /// <summary>
        /// PendenteIca is a nullable char, so it holds exactly one character or null; a longer code
        /// cannot be stored without changing its type.
        /// </summary>
        [Column("PENDENTE_ICA")]
        public char? PendenteIca { get; set; }
        [Column("VAL_BC_FCP")]
        public decimal? ValBcFcp { get; set; }
        [Column("VAL_BCFCP_ST")]
        public decimal? ValBcfcpSt { get; set; }
        [Column("ALIQ_FCP_ST")]
        public double? AliqFcpSt { get; set; }
        [Column("VAL_FCP_ST")]
        public decimal? ValFcpSt { get; set; }
        [Column("BASE_PIS_FRETE_PF")]
        public decimal? BasePisFretePf { get; set; }
        [Column("VAL_PIS_FRETE_PF")]
        public decimal? ValPisFretePf { get; set; }
        [Column("BASE_COFINS_FRETE_PF")]
        public decimal? BaseCofinsFretePf { get; set; }
        [Column("VAL_COFINS_FRETE_PF")]
        public decimal? ValCofinsFretePf { get; set; }
        [Column("VAL_ICMS_DIFERIDO")]
        public decimal? ValIcmsDiferido { get; set; }
        [Column("DIFERENCA_ICMS_REDUZIDO")]
        public decimal? DiferencaIcmsReduzido { get; set; }
        [Column("PCT_PIS")]
        public double? PctPis { get; set; }
        [Column("PCT_COFINS")]
        public double? PctCofins { get; set; }
        [Column("ALIQ_ICMS_RETIDO")]
        public double? AliqIcmsRetido { get; set; }
        [MaxLength(12)]
        [Column("COD_BENEF_FISCAL")]
        public string CodBenefFiscal { get; set; }
        [Column("BASE_ICMS_RET_ULT_COMPRA")]
        public decimal? BaseIcmsRetUltCompra { get; set; }
        [Column("VAL_ICMS_RET_ULT_COMPRA")]
        public decimal? ValIcmsRetUltCompra { get; set; }
        [Column("ALIQ_ICMS_RET_ULT_COMPRA")]
        public double? AliqIcmsRetUltCompra { get; set; }
        [Column("BASE_ICMS_ULT_COMPRA")]
        public decimal? BaseIcmsUltCompra { get; set; }
        [Column("VAL_ICMS_ULT_COMPRA")]
        public decimal? ValIcmsUltCompra { get; set; }
        [Column("ALIQ_ICMS_ULT_COMPRA")]
        public double? AliqIcmsUltCompra { get; set; }
        /// <summary>
        /// Unlike most rates in this class, AliquotaDiferencaIcms and AliqIcmsretArecolher are
        /// decimal?, so they combine with decimal amounts such as BaseIcmsretArecolher without a
        /// cast.
        /// </summary>
        [Column("ALIQUOTA_DIFERENCA_ICMS")]
        public decimal? AliquotaDiferencaIcms { get; set; }
        [Column("BASE_ICMSRET_ARECOLHER")]
        public decimal? BaseIcmsretArecolher { get; set; }
        [Column("ALIQ_ICMSRET_ARECOLHER")]
        public decimal? AliqIcmsretArecolher { get; set; }
        [Column("VALOR_ICMSRET_ARECOLHER")]
        public decimal? ValorIcmsretArecolher { get; set; }
        [Column("TEM_ICMSRET_ARECOLHER")]
        public char? TemIcmsretArecolher { get; set; }
        [Column("VAL_BASE_PIS_SEM_ICMS")]
        public decimal? ValBasePisSemIcms { get; set; }
        [Column("VAL_PIS_SEM_ICMS")]
        public decimal? ValPisSemIcms { get; set; }
        [Column("VAL_BASE_COFINS_SEM_ICMS")]
        public decimal? ValBaseCofinsSemIcms { get; set; }
        [Column("VAL_COFINS_SEM_ICMS")]
        public decimal? ValCofinsSemIcms { get; set; }
        [Column("PCT_FCP_DIFERIDO")]
        public double? PctFcpDiferido { get; set; }
        [Column("VAL_FCP_DIFERIDO")]
        public decimal? ValFcpDiferido { get; set; }
        [Column("VAL_FCP_EFETIVO")]
        public decimal? ValFcpEfetivo { get; set; }
        [MaxLength(5)]
        [Column("COD_MOT_REST_COMPL_TAB57")]
        public string CodMotRestComplTab57 { get; set; }
        [Column("BASE_ICMS_RETIDO_FRETE_PF")]
        public decimal? BaseIcmsRetidoFretePf { get; set; }
        [Column("VAL_ICMS_RETIDO_FRETE_PF")]
        public decimal? ValIcmsRetidoFretePf { get; set; }
        [Column("COD_ITEM_PEDIDO_COMPRA")]
        public int? CodItemPedidoCompra { get; set; }
        [Column("ALIQ_FCP_OUTROS")]
        public double? AliqFcpOutros { get; set; }
        [Column("VAL_BC_FCP_OUTROS")]
        public decimal? ValBcFcpOutros { get; set; }
        [Column("VAL_FCP_OUTROS")]
        public decimal? ValFcpOutros { get; set; }
        [Column("VAL_BCFCP_ST_ARECOLHER")]
        public decimal? ValBcfcpStArecolher { get; set; }
        [Column("VAL_FCP_ST_ARECOLHER")]
        public decimal? ValFcpStArecolher { get; set; }
        /// <summary>
        /// XprodXml has the widest limit here, 120 characters; a 121-character value fails
        /// validation, since MaxLength does not truncate.
        /// </summary>
        [MaxLength(120)]
        [Column("XPROD_XML")]
        public string XprodXml { get; set; }
        [Column("BASE_DESCONTO_IRRF")]
        public decimal? BaseDescontoIrrf { get; set; }
        [Column("PCT_IRRF")]
        public double? PctIrrf { get; set; }
        [MaxLength(50)]
        [Column("DESC_CATEGORIA_IRRF")]
        public string DescCategoriaIrrf { get; set; }
    }
    /// <summary>
    /// None of these properties carries an attribute, so nothing is validated. NumeroNotaFiscal is
    /// int here but long in AtualizaImpostoVeiculoModel and ImportaVeiculoRequest, so moving a
    /// number into this class needs a cast, and values above 2147483647 do not fit.
    /// </summary>
    public class GetItemSaidaVeiculosModel {
        public int NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        /// <summary>
        /// DtaEntradaSaida is a non-nullable DateTime, so an unset value reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime DtaEntradaSaida { get; set; }
        public string Situacao { get; set; }
    }
    /// <summary>
    /// These four amounts are double, while the same-named ValPis, ValCofins, ValBasePis and
    /// ValBaseCofins in FatMovimentoVeiculoModel are decimal?. Copying between the two needs an
    /// explicit conversion and a choice for null, since double cannot hold null.
    /// </summary>
    public class AtualizaImpostoVeiculoModel {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoTransacao { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        /// <summary>
        /// Contador and Ordem are plain ints with no range check, so an unset value reads as 0.
        /// </summary>
        public int Contador { get; set; }
        public int Ordem { get; set; }

        public double ValPis { get; set; }
        public double ValCofins { get; set; }
        public double ValBasePis { get; set; }
        public double ValBaseCofins { get; set; }
    }
    /// <summary>
    /// Matches the type and name of Veiculo and ValOpcionais in FatMovimentoVeiculoModel, but has
    /// no MaxLength(20), so a longer vehicle string is not rejected here.
    /// </summary>
    public class DetalhesVeiculoImportadoResult {
        public string Veiculo { get; set; }
        public decimal? ValOpcionais { get; set; }
    }
    /// <summary>
    /// Holds two separate company and revenda pairs, Empresa and Revenda beside EmpresaNota and
    /// RevendaNota, and nothing in this class requires them to be equal.
    /// </summary>
    public class ImportaVeiculoRequest {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int EmpresaNota { get; set; }
        public int RevendaNota { get; set; }
        /// <summary>
        /// NumeroNotaFiscal is long? and can be null, while the int fields read as 0 when unset.
        /// </summary>
        public long? NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
        public int Ordem { get; set; }
    }
    /// <summary>
    /// Each of the eleven properties has the same name and decimal? type as one in
    /// FatMovimentoVeiculoModel, so values assign across directly and a null copies as null.
    /// </summary>
    public class BuscaValoresVeiculoModel {
        public decimal? ValFrete { get; set; }
        public decimal? ValSeguro { get; set; }
        public decimal? ValIcmsRetido { get; set; }
        public decimal? ValIpi { get; set; }
        public decimal? ValPisSubtributaria { get; set; }
        public decimal? ValCofinsSubtributaria { get; set; }
        public decimal? ValBasePisSubtributaria { get; set; }
        public decimal? ValBaseCofinsSubtributaria { get; set; }
        public decimal? ValBaseIpi { get; set; }
        public decimal? ValBaseIcmsRetido { get; set; }
        public decimal? BcOperPropria { get; set; }
    }
}
