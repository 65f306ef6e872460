/*
 * Carries the values for updating one movement item as a flat set of properties with no behaviour
 * of its own. The eleven Required properties near the top form the core of the request: the key
 * fields, Descricao, Quantidade, ValTotalNotaItem and CodigoTributacao. Every later property is
 * nullable or an unflagged string, so a request may leave it out. The attributes take effect only
 * when something runs DataAnnotations validation on the instance, such as model binding or
 * Validator.TryValidateObject; setting properties directly checks nothing.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Binders and serializers match incoming values by property name, so renaming a property
    /// changes the field name callers must send.
    /// </summary>
    public class AtualizaFatMovDescLivreRequestModel
    {
        /// <summary>
        /// Range(0, 999999) accepts 0 through 999999 inclusive, so 1000000 fails, and so does -1,
        /// with the same message. As a non-nullable int, an Empresa left out of the request keeps
        /// its default of 0, which passes both Required and this range.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// Same pattern as Empresa with a narrower bound: 99 passes and 100 fails.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// The upper bound 999999999999 does not fit in an int, so this Range uses its double
        /// overload and compares the value as a double: 999999999999 passes and 1000000000000
        /// fails.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long NumeroNotaFiscal { get; set; }

        /// <summary>
        /// By default Required on a string rejects null, empty and whitespace-only text. MaxLength
        /// counts characters, so "12345" passes and "123456" fails.
        /// </summary>
        [Required]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        /// <summary>
        /// Contador and Ordem share the 0 to 99999 bound, so 100000 fails either one.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Contador { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Ordem { get; set; }

        /// <summary>
        /// Without Required, a null CodigoItem is valid; MaxLength checks the string only when it
        /// is present, here up to 20 characters.
        /// </summary>
        [MaxLength(20)]
        public string CodigoItem { get; set; }

        [Required]
        [MaxLength(300)]
        public string Descricao { get; set; }

        /// <summary>
        /// Quantidade and ValTotalNotaItem have no Range, so zero and negative values pass
        /// validation; Required cannot fail for these non-nullable numbers.
        /// </summary>
        [Required]
        public double Quantidade { get; set; }

        [Required]
        public decimal ValTotalNotaItem { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodigoTributacao { get; set; }

        /// <summary>
        /// From here on, null means the value was not supplied, and no attribute checks these
        /// properties except the MaxLength limits on some strings.
        /// </summary>
        public char? Calculado { get; set; }

        public char? Tipo { get; set; }

        public char? IncideIrrf { get; set; }

        public int? CodfiscalOperacao { get; set; }

        public double? PerDesconto { get; set; }

        public decimal? ValDesconto { get; set; }

        public decimal? ValDescontoIrrf { get; set; }

        public decimal? ValEmbalagem { get; set; }

        public decimal? ValFrete { get; set; }

        public decimal? ValIsento { get; set; }

        public decimal? ValOutros { get; set; }

        public decimal? ValInssRetido { get; set; }

        public decimal? ValFretePf { get; set; }

        public decimal? ValSeguro { get; set; }

        public decimal? ValIpi { get; set; }

        /// <summary>
        /// Fields named Aliquota, Aliq, Pct or Per are double? while most Val and Base fields are
        /// decimal?, so the former carry binary floating-point rounding and the latter hold exact
        /// decimal digits.
        /// </summary>
        public double? AliquotaIcms { get; set; }

        public decimal? BaseIcms { get; set; }

        public decimal? ValIcms { get; set; }

        public decimal? ValBaseIcmRetido { get; set; }

        public decimal? ValIcmsRetido { get; set; }

        public decimal? BasePis { get; set; }

        public decimal? ValPis { get; set; }

        public double? AliquotaIssqn { get; set; }

        public decimal? BaseIssqn { get; set; }

        public decimal? ValIssqn { get; set; }

        public decimal? BaseCofins { get; set; }

        public decimal? ValCofins { get; set; }

        public decimal? ValCsll { get; set; }

        public decimal? ValPisSubtributaria { get; set; }

        public decimal? ValCofinsSubtributaria { get; set; }

        public decimal? ValBasePcc { get; set; }

        public decimal? ValIssRetido { get; set; }

        public char? TipoItem { get; set; }

        public int? Categoria { get; set; }

        [MaxLength(15)]
        public string CodMunicipalServico { get; set; }

        public decimal? ValEncargosFinanceiros { get; set; }

        public decimal? BaseIcmsAuxoutros { get; set; }

        public decimal? ValorIcmsAuxOutros { get; set; }

        public double? AliqIcmsAuxOutros { get; set; }

        public decimal? DiferencaIcmsReduzido { get; set; }

        public long? NroOsNfesv { get; set; }

        public int? SecaoOficina { get; set; }

        public long? PosicaoFiscal { get; set; }

        public decimal? BaseIcmsFsee { get; set; }

        public decimal? ValIsentoFsee { get; set; }

        public decimal? ValOutrosFsee { get; set; }

        public decimal? DiferIcmsReduzFsee { get; set; }

        public decimal? ValIcmsFreteSeguro { get; set; }

        public decimal? BcOperPropria { get; set; }

        public decimal? ValIcmsOperPropria { get; set; }

        [MaxLength(15)]
        public string PrefCodMunicipal { get; set; }

        public char? CalcularPisstCofinsstCsll { get; set; }

        public double? PctBaseInss { get; set; }

        public decimal? BaseInss { get; set; }

        /// <summary>
        /// UnidadeMedida is capped at 2 characters, so a three-letter value such as "KGS" fails
        /// validation.
        /// </summary>
        [MaxLength(2)]
        public string UnidadeMedida { get; set; }

        [MaxLength(150)]
        public string DesPrefCodMunicipal { get; set; }

        [MaxLength(15)]
        public string CodigoCnae { get; set; }

        [MaxLength(150)]
        public string DesCodigoCnae { get; set; }

        public decimal? ValBaseIssqnRetido { get; set; }

        public int? CodProdutoAnp { get; set; }

        [MaxLength(10)]
        public string NfeNumeroDi { get; set; }

        /// <summary>
        /// DateTime? has no range check, so any date, or null, is accepted.
        /// </summary>
        public DateTime? NfeDataDi { get; set; }

        [MaxLength(60)]
        public string NfeLocalDesembarado { get; set; }

        [MaxLength(2)]
        public string NfeUfDesembaraco { get; set; }

        public DateTime? NfeDataDesembaraco { get; set; }

        [MaxLength(60)]
        public string NfeCodExportador { get; set; }

        public int? NfeNumeroAdicao { get; set; }

        public int? NfeSeqAdicao { get; set; }

        [MaxLength(60)]
        public string NfeCoditemFabricante { get; set; }

        public decimal? NfeValDescAdicao { get; set; }

        public double? AliquotaDiferencaIcms { get; set; }

        public char? OrigemItem { get; set; }

        public decimal? ValDeducao { get; set; }

        public decimal? ValBaseIpi { get; set; }

        public double? AliquotaIpi { get; set; }

        [MaxLength(40)]
        public string OrdemCompraCliente { get; set; }

        public int? CodItemPedidoCompra { get; set; }

        public decimal? ValorIcmsretAressarcir { get; set; }

        public decimal? ValorIcmsretArecolher { get; set; }

        public decimal? BaseIcmsretAressarcir { get; set; }

        public decimal? BaseIcmsretArecolher { get; set; }

        public decimal? ValIcmsPartilUfRem { get; set; }

        public decimal? ValIcmsPartilUfDest { get; set; }

        public decimal? ValIcmsCombPobreza { get; set; }

        public double? AliqIcmsUfDestino { get; set; }

        public double? AliqIcmsUfEnvolvi { get; set; }

        public double? AliqIcmsCombPobre { get; set; }

        public decimal? ValBcicmsUfDest { get; set; }

        public decimal? ValInssRetidoEmpresa { get; set; }

        public long? NroOsNfdesp { get; set; }

        public long? OrdemLctoOsNfdesp { get; set; }

        public char? TipoOperacao { get; set; }

        public int? CodMunOrig { get; set; }

        public int? CodMunDest { get; set; }

        public decimal? ValBcFcp { get; set; }

        public int? TipoServicoReinf { get; set; }

        public int? Serv152025Reinf { get; set; }

        public double? PctPis { get; set; }

        public double? PctCofins { get; set; }

        public char? TemIcmsretArecolher { get; set; }

        public decimal? ValBcfcpSt { get; set; }

        public double? AliqFcpSt { get; set; }

        public decimal? ValFcpSt { get; set; }

        [MaxLength(15)]
        public string CodEanGtin { get; set; }

        [MaxLength(15)]
        public string CodEanTribGtin { get; set; }

        public decimal? ValIcmsDiferido { get; set; }

        [MaxLength(12)]
        public string CodBenefFiscal { get; set; }

        public decimal? ValIcmsComoDesconto { get; set; }

        public int? NroOsGarantia { get; set; }

        [MaxLength(17)]
        public string ChassiOsGarantia { get; set; }

        public decimal? BaseIcmsUltCompra { get; set; }

        public double? AliqIcmsUltCompra { get; set; }

        public decimal? ValIcmsUltCompra { get; set; }

        public decimal? BaseIcmsRetUltCompra { get; set; }

        public double? AliqIcmsRetUltCompra { get; set; }

        public decimal? ValIcmsRetUltCompra { get; set; }

        [MaxLength(30)]
        public string CodBarra { get; set; }

        [MaxLength(30)]
        public string CodBarraTrib { get; set; }

        /// <summary>
        /// No attribute relates ValUnitarioNotaItem to Quantidade or ValTotalNotaItem, so values
        /// that disagree with each other still pass validation.
        /// </summary>
        public decimal? ValUnitarioNotaItem { get; set; }

        public decimal? BasePisSemIcms { get; set; }

        public decimal? ValPisSemIcms { get; set; }

        public decimal? BaseCopfinsSemIcms { get; set; }

        public decimal? ValCofinsSemIcms { get; set; }

        public double? PctFcpDiferido { get; set; }

        public decimal? ValFcpDiferido { get; set; }

        public decimal? ValFcpEfetivo { get; set; }

        public decimal? ValorCustomedioEl { get; set; }

        public decimal? EstoqueAtualEl { get; set; }

        public decimal? CustoEstoqueAtualEl { get; set; }

        [MaxLength(17)]
        public string ChassiOsNfesv { get; set; }

        public decimal? BaseDiferencaIcmsReduzido { get; set; }

        public double? AliqDifalFcp { get; set; }

        public decimal? ValDifalFcp { get; set; }

        public double? AliqFcpOutros { get; set; }

        public decimal? ValbcFcpOutros { get; set; }

        public decimal? ValFcpOutros { get; set; }

        public double? PctReducaoPiscof { get; set; }

        public decimal? ValBcfcpStArecolher { get; set; }

        public decimal? ValFcpStArecolher { get; set; }

        public decimal? BaseInssFunrural { get; set; }

        public double? AliquotaInssFunrural { get; set; }

        public decimal? ValInssFunrural { get; set; }

        public decimal? BaseRatFunrural { get; set; }

        public double? AliquotaRatFunrural { get; set; }

        public decimal? ValRatFunrural { get; set; }

        public decimal? BaseSenarFunrural { get; set; }

        public double? AliquotaSenarFunrural { get; set; }

        public decimal? ValSenarFunrural { get; set; }

        public decimal? BaseDescontoIrrf { get; set; }

        public double? PctIrrf { get; set; }

        /// <summary>
        /// Up to 50 characters, or null, like the other optional text fields.
        /// </summary>
        [MaxLength(50)]
        public string DescCategoriaIrrf { get; set; }
    }   
}
