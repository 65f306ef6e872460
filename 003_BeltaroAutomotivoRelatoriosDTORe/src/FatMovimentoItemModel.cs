/*
 * Describes one item record in two layers and has no methods. FatMovimentoItemBaseModel holds
 * seven required fields. FatMovimentoItemModel inherits them and adds four more required values
 * plus a long list of nullable tax, cost, import and reference fields. All rules live in
 * DataAnnotations attributes. Required and MaxLength are checked only when a caller runs a
 * validator such as Validator.TryValidateObject. Column names the storage column for the later
 * properties when an ORM that reads that attribute maps the class. Nothing here computes or
 * cross-checks values, so a base, a rate and an amount are stored as given even if they disagree.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests;

/// <summary>
/// Holds only required fields, and FatMovimentoItemModel inherits all seven, so a rule changed here
/// changes validation for both classes.
/// </summary>
public class FatMovimentoItemBaseModel
{
    /// <summary>
    /// Required only rejects null, and an int is never null, so an absent value stays 0 and still
    /// passes. The same holds for every non-nullable number in both classes.
    /// </summary>
    [Required]
    public int Empresa { get; set; }
    [Required]
    public int Revenda { get; set; }
    [Required]
    public long NumeroNotaFiscal { get; set; }
    /// <summary>
    /// By default, Required rejects null, empty and whitespace-only strings, and MaxLength(5)
    /// rejects anything longer: "ABC12" passes and "ABC123" fails. The null! initializer only
    /// quiets the compiler's nullable warning, and the property stays null until something assigns
    /// it.
    /// </summary>
    [Required]
    [MaxLength(5)]
    public string SerieNotaFiscal { get; set; } = null!;
    /// <summary>
    /// Same rules with a limit of 3 characters: "A12" passes, while "A12B" and "" fail.
    /// </summary>
    [Required]
    [MaxLength(3)]
    public string TipoTransacao { get; set; } = null!;
    [Required]
    public int Contador { get; set; }
    [Required]
    public int Ordem { get; set; }
}

public class FatMovimentoItemModel : FatMovimentoItemBaseModel
{
    /// <summary>
    /// Quantidade is a double, so fractional quantities are binary approximations (0.1 is not
    /// exact), whereas the money fields are decimal and keep base-ten digits exactly. C# has no
    /// implicit conversion between the two types, so mixing them in arithmetic needs an explicit
    /// cast.
    /// </summary>
    [Required]
    public double Quantidade { get; set; }
    [Required]
    public decimal ValTotalRealItem { get; set; }
    [Required]
    public decimal ValTotalNotaItem { get; set; }
    /// <summary>
    /// This is the last required property. Everything from CodfiscalOperacao onward is nullable and
    /// carries no Required, so an absent value stays null instead of turning into 0.
    /// </summary>
    [Required]
    public int OrdemTransacao { get; set; }
    public int? CodfiscalOperacao { get; set; }
    public int? ItemEstoque { get; set; }
    /// <summary>
    /// The char? flags here and below hold one character each, or null when unset, and nothing in
    /// this class restricts which characters are allowed.
    /// </summary>
    public char? TipoPedido { get; set; }
    public char? AtualizaDemanda { get; set; }
    /// <summary>
    /// MaxLength counts characters and lets null pass, so an absent Pedido is valid while an
    /// eight-character one fails.
    /// </summary>
    [MaxLength(7)]
    public string? Pedido { get; set; }
    public decimal? ValCustoMedio { get; set; }
    public decimal? ValDesconto { get; set; }
    /// <summary>
    /// Percent and rate fields such as PerDesconto and AliquotaIcms are double while the Val
    /// amounts are decimal, so any code combining them must convert one side.
    /// </summary>
    public double? PerDesconto { get; set; }
    public decimal? ValFrete { get; set; }
    public decimal? ValSeguro { get; set; }
    public decimal? ValFretePf { get; set; }
    public decimal? ValIcms { get; set; }
    public decimal? ValIcmsRetido { get; set; }
    public decimal? ValIpi { get; set; }
    public decimal? ValCustoReposicao { get; set; }
    public decimal? ValCustoReposicaoAprazo { get; set; }
    public decimal? ValDeveria { get; set; }
    public decimal? ValCustoMoeda1 { get; set; }
    public decimal? ValCustoMoeda2 { get; set; }
    public decimal? ValCustoMoeda3 { get; set; }
    public decimal? ValMoeda1 { get; set; }
    public decimal? ValMoeda2 { get; set; }
    public decimal? ValMoeda3 { get; set; }
    public decimal? ValPisSubtributaria { get; set; }
    public decimal? ValEmbalagem { get; set; }
    public decimal? ValDescontoIrrf { get; set; }
    public char? Calculado { get; set; }
    public char? Conferencia { get; set; }
    public decimal? ValBaseIcmRetido { get; set; }
    public decimal? ValCofinsSubstTributaria { get; set; }
    public decimal? BasePis { get; set; }
    public decimal? ValIsento { get; set; }
    public decimal? ValOutros { get; set; }
    public decimal? ValBaseIpi { get; set; }
    public decimal? BaseIcms { get; set; }
    public decimal? BaseCofins { get; set; }
    public decimal? ValPis { get; set; }
    public decimal? ValCofins { get; set; }
    public double? AliquotaIcms { get; set; }
    public decimal? ValIcmsFreteSeguro { get; set; }
    public decimal? ValEncargosFinanceiros { get; set; }
    [MaxLength(10)]
    public string? NroSolicitaCredito { get; set; }
    public decimal? BaseIcmsAuxOutros { get; set; }
    public decimal? ValorIcmsAuxOutros { get; set; }
    public double? AliqIcmsAuxOutros { get; set; }
    public double? ValDescontoFranquia { get; set; }
    public double? AliquotaIpi { get; set; }
    public int? CodtributacaoItem { get; set; }
    public decimal? ValIcmsComoDesconto { get; set; }
    public decimal? ValIcmsFretePf { get; set; }
    public decimal? ValIcmsOperPropria { get; set; }
    public decimal? ValCustoMedioSemIcmsret { get; set; }
    public int? SecaoOficina { get; set; }
    public double? QtdDisponivel { get; set; }
    public decimal? ValDespesaRentabilidade { get; set; }
    public int? UsuarioExpedicao { get; set; }
    public int? UsuarioExpAuto { get; set; }
    public double? QtdExpedicao { get; set; }
    /// <summary>
    /// DtaExpedicao, like the other DateTime? fields, carries no time-zone offset, so its meaning
    /// depends on the DateTime.Kind the caller sets.
    /// </summary>
    public DateTime? DtaExpedicao { get; set; }
    [MaxLength(15)]
    public string? CaixaEntrega { get; set; }
    public decimal? DiferencaIcmsReduzido { get; set; }
    public decimal? BaseIcmsRetidoUnitarioAux { get; set; }
    /// <summary>
    /// QtdConferida is decimal although Quantidade and QtdExpedicao are double, so comparing it
    /// with them requires a cast.
    /// </summary>
    public decimal? QtdConferida { get; set; }
    public decimal? BaseCofinsOutros { get; set; }
    public decimal? BasePisOutros { get; set; }
    public decimal? ValPisOutros { get; set; }
    public decimal? ValCofinsOutros { get; set; }
    public decimal? ValUnitarioItem4casas { get; set; }
    public double? PctMargemLucroItem { get; set; }
    [MaxLength(15)]
    public string? LinhaDocumentoOrigem { get; set; }
    public decimal? ValIcmsRetidoUnitarioAux { get; set; }
    public decimal? BaseIcmsretAressarcir { get; set; }
    public decimal? ValorIcmsretAressarcir { get; set; }
    public decimal? BaseIcmsretArecolher { get; set; }
    public decimal? ValorIcmsretArecolher { get; set; }
    public char? TemIcmsretArecolher { get; set; }
    public decimal? BasePisFpf { get; set; }
    public decimal? BaseCofinsFpf { get; set; }
    public decimal? ValPisFpf { get; set; }
    public decimal? ValCofinsFpf { get; set; }
    public decimal? ValDespAduaneira { get; set; }
    public decimal? ValServicoComander { get; set; }
    public decimal? ImpostoImportacao { get; set; }
    public decimal? BaseIcmsRetidoPf { get; set; }
    public decimal? ValIcmsRetidoPf { get; set; }
    public char? SomaIcmsretTotalnota { get; set; }
    [MaxLength(37)]
    public string? OrdemCompraCliente { get; set; }
    public decimal? ValBasePcc { get; set; }
    public decimal? ValCsll { get; set; }
    /// <summary>
    /// The Nfe fields down to NfeValDescAdicao are all optional. Each Nfe string has its own limit
    /// (10, 60, 2, 60, 60 characters), checked separately.
    /// </summary>
    [MaxLength(10)]
    public string? NfeNumeroDi { get; set; }
    public DateTime? NfeDataDi { get; set; }
    [MaxLength(60)]
    public string? NfeLocalDesembaraco { get; set; }
    [MaxLength(2)]
    public string? NfeUfDesembaraco { get; set; }
    public DateTime? NfeDataDesembaraco { get; set; }
    [MaxLength(60)]
    public string? NfeCodExportador { get; set; }
    public int? NfeNumeroAdicao { get; set; }
    public int? NfeSeqAdicao { get; set; }
    [MaxLength(60)]
    public string? NfeCoditemFabricante { get; set; }
    public decimal? NfeValDescAdicao { get; set; }
    public decimal? BaseIcmsFsee { get; set; }
    public decimal? ValIsentoFsee { get; set; }
    public decimal? ValOutrosFsee { get; set; }
    public decimal? DiferIcmsReduzFsee { get; set; }
    public int? TipoPedidoRenault { get; set; }
    public char? SemEstoque { get; set; }
    public int? CodItemPedidoCompra { get; set; }
    public decimal? ValSuframa { get; set; }
    public decimal? ValBaseMajoracaoCofins { get; set; }
    public decimal? ValMajoracaoCofins { get; set; }
    public double? PctPis { get; set; }
    public double? PctCofins { get; set; }
    public long? IdEventoHyu { get; set; }
    [MaxLength(50)]
    public string? DocumentIdHyu { get; set; }
    public decimal? ValAfrmm { get; set; }
    public decimal? DescontoIcmsRetido { get; set; }
    public decimal? ValRetencaoPis { get; set; }
    public decimal? ValRetencaoCofins { get; set; }
    public int? RevendaPedido { get; set; }
    public decimal? ValCreditoIcmsSimplesNac { get; set; }
    public decimal? ValIcmsPartilUfRem { get; set; }
    public decimal? ValIcmsPartilUfDest { get; set; }
    public decimal? ValIcmsCombPobreza { get; set; }
    public double? AliqIcmsUfDestino { get; set; }
    public double? AliqIcmsUfEnvolvi { get; set; }
    public double? AliqIcmsCombPobre { get; set; }
    public decimal? ValBcicmsUfDest { get; set; }
    public int? ClienteArmazem { get; set; }
    [MaxLength(2)]
    public string? UnidadeMedidaEntrada { get; set; }
    public double? QuatSemFatorConv { get; set; }
    public decimal? ValBasePisSt { get; set; }
    public decimal? ValBaseCofinsSt { get; set; }
    /// <summary>
    /// CodigoFci, PrcImportacaoCi and QtdeCadaFci are strings of up to 180 characters each, so any
    /// numbers in them reach callers as text and are not parsed or checked here.
    /// </summary>
    [MaxLength(180)]
    public string? CodigoFci { get; set; }
    [MaxLength(180)]
    public string? PrcImportacaoCi { get; set; }
    [MaxLength(180)]
    public string? QtdeCadaFci { get; set; }
    [MaxLength(2)]
    public string? PrioridadeItemOrdem { get; set; }
    /// <summary>
    /// Ncm is a long?, so leading zeros cannot be kept once a code is stored as a number: text
    /// "00123" becomes 123.
    /// </summary>
    public long? Ncm { get; set; }
    public decimal? ValBcFcp { get; set; }
    public int? OrdemDevolucao { get; set; }
    public double? CustoFin { get; set; }
    public double? PercCustoFin { get; set; }
    public int? ItemEstoqueRecebTransf { get; set; }
    public DateTime? DtaConferencia { get; set; }
    public double? AliquotaDiferencaIcms { get; set; }
    public decimal? ValBcfcpSt { get; set; }
    public double? AliqFcpSt { get; set; }
    public decimal? ValFcpSt { get; set; }
    public char? FracionaAutopartAtual { get; set; }
    public int? OrdemDeImpressaoOs { get; set; }
    public decimal? ValIcmsDiferido { get; set; }
    public decimal? ValCustoMedioTerceiros { get; set; }
    public decimal? BasestNaoDestacado { get; set; }
    public decimal? ValorstNaoDestacado { get; set; }
    public double? AliqIcmsRetido { get; set; }
    public double? AliqIcmsretArecolher { get; set; }
    /// <summary>
    /// CodBenefFiscal is capped at 13 characters by MaxLength, whereas CodBenefFiscalRbc below has
    /// no MaxLength, so validation leaves its length open.
    /// </summary>
    [MaxLength(13)]
    public string? CodBenefFiscal { get; set; }
    /// <summary>
    /// Tax-benefit code of the reduced-base (RBC) taxation (COD_BENEF_FISCAL_RBC).
    /// </summary>
    public string? CodBenefFiscalRbc { get; set; }
    public decimal? BaseIcmsRetUltCompra { get; set; }
    public decimal? ValIcmsRetUltCompra { get; set; }
    public double? AliqIcmsRetUltCompra { get; set; }
    public decimal? BaseIcmsUltCompra { get; set; }
    public decimal? ValIcmsUltCompra { get; set; }
    public double? AliqIcmsUltCompra { get; set; }
    public double? AliqIcmsretAressarcir { get; set; }
    public char? ItemRecon { get; set; }
    public int? ItemEstoqueXml { get; set; }
    public int? NItemNfEntrada { get; set; }
    public int? CfopNfEntrada { get; set; }
    public int? OrigemCstNfEntrada { get; set; }
    public int? CstNfEntrada { get; set; }
    /// <summary>
    /// From here on, each property has a Column attribute whose name is the property name in upper
    /// snake case, such as BasePisSemIcms to BASE_PIS_SEM_ICMS. For an ORM that reads the
    /// attribute, renaming the property leaves the mapped column unchanged, while editing the
    /// attribute remaps it.
    /// </summary>
    [Column("PER_CREDITO_ICMS_SIMPLES_NAC")]
    public double? PerCreditoIcmsSimplesNac { get; set; }
    [Column("BASE_PIS_SEM_ICMS")]
    public decimal? BasePisSemIcms { get; set; }
    [Column("VAL_PIS_SEM_ICMS")]
    public decimal? ValPisSemIcms { get; set; }
    [Column("BASE_COFINS_SEM_ICMS")]
    public decimal? BaseCofinsSemIcms { get; set; }
    [Column("VAL_COFINS_SEM_ICMS")]
    public decimal? ValCofinsSemIcms { get; set; }
    /// <summary>
    /// Column names are attached per property, so the interleaved order of the PIS and COFINS
    /// properties here has no effect on mapping.
    /// </summary>
    [Column("BASE_COFINS_OUTROS_SEM_ICMS")]
    public decimal? BaseCofinsOutrosSemIcms { get; set; }
    [Column("VAL_PIS_OUTROS_SEM_ICMS")]
    public decimal? ValPisOutrosSemIcms { get; set; }
    [Column("BASE_PIS_OUTROS_SEM_ICMS")]
    public decimal? BasePisOutrosSemIcms { get; set; }
    [Column("VAL_COFINS_OUTROS_SEM_ICMS")]
    public decimal? ValCofinsOutrosSemIcms { get; set; }
    /// <summary>
    /// EmpresaReferencialArmaz through ContadorReferencialArmaz repeat the types and string limits
    /// of the first six base fields (int, int, long, string of 5, string of 3, int), but all are
    /// nullable, so the whole group can be left unset.
    /// </summary>
    [Column("EMPRESA_REFERENCIAL_ARMAZ")]
    public int? EmpresaReferencialArmaz { get; set; }
    [Column("REVENDA_REFERENCIAL_ARMAZ")]
    public int? RevendaReferencialArmaz { get; set; }
    [Column("NOTA_FISCAL_REFERENCIAL_ARMAZ")]
    public long? NotaFiscalReferencialArmaz { get; set; }
    [MaxLength(5)]
    [Column("SERIE_REFERENCIAL_ARMAZ")]
    public string? SerieReferencialArmaz { get; set; }
    [MaxLength(3)]
    [Column("TRANSACAO_REFERENCIAL_ARMAZ")]
    public string? TransacaoReferencialArmaz { get; set; }
    [Column("CONTADOR_REFERENCIAL_ARMAZ")]
    public int? ContadorReferencialArmaz { get; set; }
    [MaxLength(20)]
    [Column("NRO_AVISO_RECEBIMENTO_WMS")]
    public string? NroAvisoRecebimentoWms { get; set; }
    [Column("NRO_OS")]
    public int? NroOs { get; set; }
    [Column("PCT_FCP_DIFERIDO")]
    public double? PctFcpDiferido { get; set; }
    [Column("VAL_FCP_DIFERIDO")]
    public decimal? ValFcpDiferido { get; set; }
    [Column("VAL_FCP_EFETIVO")]
    public decimal? ValFcpEfetivo { get; set; }
    [MaxLength(5)]
    [Column("COD_MOT_REST_COMPL_TAB57")]
    public string? CodMotRestComplTab57 { get; set; }
    [Column("CALCULA_ICMS_ANTECIPADO")]
    public char? CalculaIcmsAntecipado { get; set; }
    [Column("BASE_ICMS_ANTECIPADO")]
    public decimal? BaseIcmsAntecipado { get; set; }
    [Column("ALIQ_ICMS_ANTECIPADO_NF_ORIGEM")]
    public double? AliqIcmsAntecipadoNfOrigem { get; set; }
    [Column("ALIQ_ICMS_ANTECIPADO_INTERNA")]
    public double? AliqIcmsAntecipadoInterna { get; set; }
    [Column("VAL_ICMS_ANTECIPADO")]
    public decimal? ValIcmsAntecipado { get; set; }
    /// <summary>
    /// PctBaseReduzidaXml and PctBaseReduzidaStXml are decimal while the other percent and rate
    /// fields are double, so combining them with those needs a cast.
    /// </summary>
    [Column("PCT_BASE_REDUZIDA_XML")]
    public decimal? PctBaseReduzidaXml { get; set; }
    [Column("PCT_BASE_REDUZIDA_ST_XML")]
    public decimal? PctBaseReduzidaStXml { get; set; }
    [Column("ALIQ_FCP_OUTROS")]
    public double? AliqFcpOutros { get; set; }
    [Column("VAL_BC_FCP_OUTROS")]
    public decimal? ValBcFcpOutros { get; set; }
    [Column("VAL_FCP_OUTROS")]
    public decimal? ValFcpOutros { get; set; }
    [Column("VAL_CUSTO_TEL")]
    public decimal? ValCustoTel { get; set; }
    [Column("VAL_LUCRO_TEL")]
    public decimal? ValLucroTel { get; set; }
    [Column("VAL_REBATE")]
    public decimal? ValRebate { get; set; }
    [Column("VAL_BASE_REBATE")]
    public decimal? ValBaseRebate { get; set; }
    [Column("VAL_PER_REBATE")]
    public double? ValPerRebate { get; set; }
    [Column("VAL_BCFCP_ST_ARECOLHER")]
    public decimal? ValBcfcpStArecolher { get; set; }
    [Column("VAL_FCP_ST_ARECOLHER")]
    public decimal? ValFcpStArecolher { get; set; }
    [Column("ALIQ_FCP_ST_ARECOLHER")]
    public double? AliqFcpStArecolher { get; set; }
    [Column("NRO_LANCAMENTO_OS")]
    public int? NroLancamentoOs { get; set; }
    /// <summary>
    /// XprodXml allows up to 120 characters, the longest limit in the class after the three
    /// 180-character fields.
    /// </summary>
    [MaxLength(120)]
    [Column("XPROD_XML")]
    public string? XprodXml { get; set; }
    [Column("VAL_TXSISCOMEX")]
    public decimal? ValTxsiscomex { get; set; }
    /// <summary>
    /// ValPesoLiquido, like every property after OrdemTransacao, is nullable and has neither
    /// Required nor MaxLength.
    /// </summary>
    [Column("VAL_PESO_LIQUIDO")]
    public decimal? ValPesoLiquido { get; set; }
}
