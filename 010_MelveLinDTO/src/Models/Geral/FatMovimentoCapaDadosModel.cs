/*
 * Holds the header of one fiscal movement as flat public auto-properties with no behavior: values
 * are only stored and read back, and no property depends on another, so they can be set in any
 * order. Rules are declared with DataAnnotations attributes and take effect only when a validator
 * runs; a setter accepts any value. Validator.TryValidateObject checks the [Required] members in
 * every case but checks MaxLength only when validateAllProperties is true. The eleven required
 * members come first and most of the rest are nullable, with [Column] naming the database column
 * on the later members.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// There is no constructor, so a new instance starts with defaults: 0 for int and long, '\0'
    /// for char, DateTime.MinValue for the two required dates, 0 for TotCustoMedioAjustado, and
    /// null for strings and every nullable member.
    /// </summary>
    public class FatMovimentoCapaDadosModel
    {

        #region colunas

        /// <summary>
        /// [Required] on a non-nullable int can never fail, because the value is never null. An
        /// unset Empresa is 0 and still validates, and the same holds for Revenda,
        /// NumeroNotaFiscal, Contador and ViaTransporte. Code that needs a real value must check
        /// for zero itself.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        /// <summary>
        /// The long number, the 5-character series, the 3-character type and the int counter that
        /// follow form a shape repeated below by the reference, substitute and counter-note groups.
        /// Changing a type or length here leaves those groups out of step.
        /// </summary>
        [Required]
        public long NumeroNotaFiscal { get; set; }
        /// <summary>
        /// For strings, [Required] rejects null, empty and whitespace-only values, and MaxLength(5)
        /// rejects longer ones. For example, null and "  " fail, "12345" passes and "123456" fails
        /// on length. A new instance therefore fails validation until this property and
        /// TipoTransacao are assigned.
        /// </summary>
        [Required, MaxLength(5)]
        public string SerieNotaFiscal { get; set; }
        /// <summary>
        /// Same rules with a limit of 3: "ABC" passes and "ABCD" fails. MaxLength sets no minimum,
        /// but Required still rejects "".
        /// </summary>
        [Required, MaxLength(3)]
        public string TipoTransacao { get; set; }
        [Required]
        public int Contador { get; set; }
        /// <summary>
        /// [Required] never fails on DateTime either, because an unset date is DateTime.MinValue
        /// rather than null. A record built without dates passes validation, so callers must
        /// compare against MinValue to detect a missing date.
        /// </summary>
        [Required]
        public DateTime DtaEntradaSaida { get; set; }
        [Required]
        public DateTime DtaDocumento { get; set; }
        //1E,2S
        [Required]
        public char Modalidade { get; set; }
        //SimN
        [Required]
        public char Status { get; set; }
        [Required]
        public int ViaTransporte { get; set; }
        /// <summary>
        /// From here most members are nullable, so null can mean "not informed" separately from a
        /// real zero. C# lifts arithmetic on nullables: TotMercadoria 100 plus a null TotIpi gives
        /// null, not 100. Any sum over these fields must coalesce with ?? 0 first or the whole
        /// total is lost.
        /// </summary>
        public int? Fatoperacao { get; set; }
        public int? FatoperacaoOriginal { get; set; }
        public int? Caixa { get; set; }
        public int? Cliente { get; set; }
        public int? ClienteFaturamento { get; set; }
        public int? Departamento { get; set; }
        public long? Operacao { get; set; }
        public int? Fonte { get; set; }
        public int? Usuario { get; set; }
        public int? Motivo { get; set; }
        public int? Origem { get; set; }
        public long? Contato { get; set; }
        /// <summary>
        /// One-character flags are typed char? rather than bool?, so any character can be stored.
        /// Nothing in this class limits the allowed set, and null is a third state apart from every
        /// flag value.
        /// </summary>
        public char? Cancelar { get; set; }
        /// <summary>
        /// Money amounts use decimal?, which keeps base-10 fractions exact: 0.10m + 0.20m equals
        /// 0.30m, which is not true of double. The rate fields typed double? further down need care
        /// when combined with these.
        /// </summary>
        public decimal? TotMercadoria { get; set; }
        public decimal? TotCustoMedio { get; set; }
        public decimal? ValBaseIpi { get; set; }
        public decimal? TotIpi { get; set; }
        public decimal? TotNotaFiscal { get; set; }
        public decimal? ValBaseIcms { get; set; }
        public decimal? ValIcms { get; set; }
        public decimal? ValIsento { get; set; }
        public decimal? ValOutrosIcms { get; set; }
        public decimal? Valdesconto { get; set; }
        public decimal? ValdescontoMo { get; set; }
        public decimal? ValBaseIss { get; set; }
        public decimal? ValIss { get; set; }
        public decimal? ValFrete { get; set; }
        public decimal? ValSeguro { get; set; }
        public decimal? ValFretePf { get; set; }
        public decimal? ValBaseIcmRetido { get; set; }
        public decimal? ValIcmsRetido { get; set; }
        public int? Fatura { get; set; }
        public decimal? TotCustoReposicao { get; set; }
        public decimal? TotServicos { get; set; }
        public decimal? ValIcmFreteSeguro { get; set; }
        public decimal? ValEmbalagem { get; set; }
        public decimal? ValIssRetido { get; set; }
        public DateTime? DtaCancelamentoNota { get; set; }
        public char? SomaIcmsRetido { get; set; }
        public decimal? ValBasePisSubtributa { get; set; }
        public decimal? ValPisSubstTributaria { get; set; }
        public decimal? ValBaseCofinsSubtributa { get; set; }
        public decimal? ValCofinsSubstTributa { get; set; }
        public char? SomaPisCofins { get; set; }
        public char? NotaReferenteCupom { get; set; }
        public long? NumeroCupom { get; set; }
        public decimal? ValCupom { get; set; }
        public decimal? ValEncargosFinanceiros { get; set; }
        public char? IntegracaoLivroFiscal { get; set; }
        public decimal? BaseCofinsOutros { get; set; }
        public char? DiferencialIcms { get; set; }
        public decimal? BasePisOutros { get; set; }
        public decimal? PisOutros { get; set; }
        public decimal? CofinsOutros { get; set; }
        public decimal? ValImpostoRenda { get; set; }
        public decimal? ValInssRetido { get; set; }
        public decimal? ValMoeda1 { get; set; }
        public decimal? ValMoeda2 { get; set; }
        public decimal? ValMoeda3 { get; set; }
        public decimal? TotQuantidades { get; set; }
        public char? CalcularIpi { get; set; }
        //VRSBN
        public char? TipoOs { get; set; }
        public char? SomaIpiBaseIcms { get; set; }
        public decimal? ValBasePis { get; set; }
        public decimal? ValPis { get; set; }
        public decimal? ValBaseCofins { get; set; }
        public decimal? ValCofins { get; set; }
        public long? ConhecimentoFrete { get; set; }
        /// <summary>
        /// Optional strings with MaxLength accept null, because the attribute passes null values
        /// and measures only strings that are present. SerieFrete can stay unset yet can never
        /// exceed 5 characters once assigned.
        /// </summary>
        [MaxLength(5)]
        public string SerieFrete { get; set; }
        public decimal? PlanoCapitalizacao { get; set; }
        //SN
        public char? Previsao { get; set; }
        public decimal? ValCsll { get; set; }
        [MaxLength(30)]
        public string Sinistro { get; set; }
        [MaxLength(7)]
        public string PlacaSinistro { get; set; }
        public decimal? BcOperPropria { get; set; }
        public char? SomaIcmretCusto { get; set; }
        public decimal? BaseIcmsAuxOutros { get; set; }
        public decimal? ValorIcmsAuxOutros { get; set; }
        //PC
        public char? TipoNfOs { get; set; }
        /// <summary>
        /// Observacao is capped at 50 characters. Text built by concatenation must be trimmed
        /// before validation, or the whole object fails.
        /// </summary>
        [MaxLength(50)]
        public string Observacao { get; set; }
        public decimal? ValFretePago { get; set; }
        /// <summary>
        /// The freight members start one of four parallel six-member sets, for freight, insurance,
        /// packaging and financial charges. Each set holds a decimal base, a double rate, a decimal
        /// value, an int code and two further decimal amounts. Keeping the four in step lets one
        /// routine handle any of them.
        /// </summary>
        public decimal? BaseIcmsFrete { get; set; }
        /// <summary>
        /// The rate is double? while its base and value are decimal?. C# has no implicit conversion
        /// between double and decimal, so a formula mixing them needs an explicit cast, for example
        /// (decimal)AliqIcmsFrete.Value. .Value throws InvalidOperationException when the rate is
        /// null, so check HasValue first.
        /// </summary>
        public double? AliqIcmsFrete { get; set; }
        public decimal? ValIcmsFrete { get; set; }
        public int? CfopIcmsFrete { get; set; }
        public decimal? ValIcmsOutrosFrete { get; set; }
        public decimal? ValIcmsIsentoFrete { get; set; }
        /// <summary>
        /// Insurance set, same six-member shape and types as the freight set above.
        /// </summary>
        public decimal? BaseIcmsSeguro { get; set; }
        public double? AliqIcmsSeguro { get; set; }
        public decimal? ValIcmsSeguro { get; set; }
        public int? CfopIcmsSeguro { get; set; }
        public decimal? ValIcmsOutrosSeguro { get; set; }
        public decimal? ValIcmsIsentoSeguro { get; set; }
        /// <summary>
        /// Packaging set, again base, double rate, value, int code and two further amounts.
        /// </summary>
        public decimal? BaseIcmsEmbalagem { get; set; }
        public double? AliqIcmsEmbalagem { get; set; }
        public decimal? ValIcmsEmbalagem { get; set; }
        public int? CfopIcmsEmbalagem { get; set; }
        public decimal? ValIcmsOutrosEmbalagem { get; set; }
        public decimal? ValIcmsIsentoEmbalagem { get; set; }
        /// <summary>
        /// Financial-charge set, completing the four parallel groups. Its rate is double? like the
        /// other three.
        /// </summary>
        public decimal? BaseIcmsEncFinanceiro { get; set; }
        public double? AliqIcmsEncFinanceiro { get; set; }
        public decimal? ValIcmsEncFinanceiro { get; set; }
        public int? CfopIcmsEncFinanceiro { get; set; }
        public decimal? ValIcmsOutrosEncFinanceiro { get; set; }
        public decimal? ValIcmsIsentoEncFinanceiro { get; set; }
        public int? NroProcesso { get; set; }
        public char? DiminuiIpiDoTotal { get; set; }//DiminuiIPIDoTotal
        public decimal? ValBasePcc { get; set; }//VAL_BASE_PCC
        public char? ImpValorBruto { get; set; }//IMP_VLRBRUTO_IRRET
        public int? UsuarioCancelamento { get; set; }//CANCELAMENTOUSUARIO
        public int? CodfiscalOperacaoNfcupom { get; set; }
        public decimal? ValIcmsFretePf { get; set; }//VAL_ICMS_FRETE_PF
        public decimal? ValIcmsOperPropria { get; set; }//VAL_ICMS_OPER_PROPRIA
        public decimal? TotCustoMedioSemIcmsret { get; set; }
        public decimal? ValHoldback { get; set; }
        public decimal? ValBonus { get; set; }
        public decimal? ValFloorPlan { get; set; }
        public decimal? ValContribuicao { get; set; }
        public char? BaseCalculoReduzida { get; set; }
        public char? SepararNotasPecasSt { get; set; }
        public char? ImprimirDadosOs { get; set; }
        /// <summary>
        /// Cfps allows at most 6 characters; null passes.
        /// </summary>
        [MaxLength(6)]
        public string Cfps { get; set; }
        public int? RevendaOrigem { get; set; }
        //LFRN
        public char? ImpVlrbrutoIssret { get; set; }
        public decimal? DiferencaIcmsReduzido { get; set; }
        public char? EhContranota { get; set; }
        public DateTime? DtaNnfdesclivreGarantia { get; set; }
        public long? NnfDesclivreGarantia { get; set; }
        public DateTime? DtaRecebeuGarantia { get; set; }
        public long? NnfRecebeuGarantia { get; set; }
        /// <summary>
        /// Together with SnfOrigemNfcontranota, TnfOrigemNfcontranota and CnfOrigemNfcontranota
        /// further down, this date and NnfOrigemNfcontranota repeat the long, 5-character,
        /// 3-character and int shape of the required fields, plus a date. None of them is required,
        /// so a partly filled set still validates.
        /// </summary>
        public DateTime? DtaOrigemNfcontranota { get; set; }
        public long? NnfOrigemNfcontranota { get; set; }
        /// <summary>
        /// These four amounts follow the same freight, insurance, financial-charge and packaging
        /// grouping as the six-member sets above, with one more decimal value per group.
        /// </summary>
        public decimal? DifIcmsRedFrete { get; set; }
        public decimal? DifIcmsRedSeguro { get; set; }
        public decimal? DifIcmsRedEncFinanceiro { get; set; }
        public decimal? DifIcmsRedEmbalagem { get; set; }
        public char? FreteUsaCodtrbutItem { get; set; }
        public char? EhSimplesFaturamento { get; set; }
        [MaxLength(50)]
        public string DescricaoAgrupada { get; set; }
        public char? EhNfcomplemicmsMe { get; set; }
        public char? CalcImpostosFabrica { get; set; }
        public int? EmpresaOrigem { get; set; }
        public DateTime? DtaNsu { get; set; }
        public long? NumeroNsu { get; set; }
        public int? UsuLiberacaoPortaria { get; set; }
        public DateTime? DtaLiberacaoPortaria { get; set; }
        public int? NumeroCooCupom { get; set; }
        public decimal? ValBonificacaoVeiculo { get; set; }
        public char? Recompra { get; set; }
        public char? TipoManutencao { get; set; }
        /// <summary>
        /// Chassi is capped at 17 characters; shorter values, including "", pass, because only the
        /// upper bound is checked.
        /// </summary>
        [MaxLength(17)]
        public string Chassi { get; set; }
        public int? Horimetro { get; set; }
        public char? EhNotaConhec { get; set; }
        public long? OperacaoOriginal { get; set; }
        public DateTime? DtaProcessamento { get; set; }
        public decimal? ValIcmsComoDesconto { get; set; }
        //nfe
        public DateTime? DtaTransmissao { get; set; }
        [MaxLength(10)]
        public string StatusTransmissao { get; set; }
        public char? TipoNf { get; set; } //S, D, A //PadraoSchemeNfe
        public int? NfeCodMumerico { get; set; }
        public long? NfeLoteEnvio { get; set; }
        [MaxLength(15)]
        public string NfeReciboSefaz { get; set; }
        public DateTime? NfeDataHoraRecibo { get; set; }
        public char? NfeSituacao { get; set; }
        /// <summary>
        /// Limited to 44 characters, the same limit as DpecChaveNfe and NfeReferencialChaveAcesso.
        /// A value copied among the three passes the same MaxLength check, while NfseChaveAcesso
        /// allows up to 250.
        /// </summary>
        [MaxLength(44)]
        public string NfeChaveAcesso { get; set; }
        [MaxLength(50)]
        public string NfeProtocoloEmissao { get; set; }
        [MaxLength(15)]
        public string NfeProtocoloCancel { get; set; }
        [MaxLength(15)]
        public string NfeProtocoloInutilizaNro { get; set; }
        /// <summary>
        /// Allows up to 255 characters, the same as NfeXmotivo. Longer text must be cut by the
        /// caller.
        /// </summary>
        [MaxLength(255)]
        public string NfeJustificaCancel { get; set; }
        public decimal? BaseIcmsretAressarcir { get; set; }
        public decimal? ValorIcmsretAressarcir { get; set; }
        /// <summary>
        /// Only the upper bound is checked: a one-character or empty value still passes
        /// MaxLength(2).
        /// </summary>
        [MaxLength(2)]
        public string UfCliente { get; set; }
        public decimal? BaseIcmsretArecolher { get; set; }
        public decimal? ValorIcmsretArecolher { get; set; }
        public DateTime? NfeDtaEnvio { get; set; }
        public char? NfeContingencia { get; set; }
        public decimal? BasePisFpf { get; set; }
        public decimal? BaseCofinsFpf { get; set; }
        public decimal? ValPisFpf { get; set; }
        public decimal? ValCofinsFpf { get; set; }
        public decimal? ValDespAduaneira { get; set; }
        public decimal? ValServicoComander { get; set; }
        public decimal? ImpostoImportacao { get; set; }
        public decimal? BaseIcmsRetidoPf { get; set; }
        public decimal? ValIcmsRetidoPf { get; set; }
        public char? SomaIcmsNormal { get; set; }
        public char? NotaProdutoImportado { get; set; }
        public double? PctMvaIcmsretPf { get; set; }
        /// <summary>
        /// Unlike PctMvaIcmsretPf just above, which is double?, this percentage is decimal?.
        /// Combining the two in one expression needs an explicit cast.
        /// </summary>
        public decimal? PctAliqicmsIcmsretPf { get; set; }
        public char? AgrupaDuplicata { get; set; }
        public char? ImpVlrbrutoInssret { get; set; }
        [MaxLength(3)]
        public string CodModeloNfUsofiscal { get; set; }
        [MaxLength(20)]
        public string VeiculoOrigemItem { get; set; }
        public char? UsaPiscofinsVeicUsados { get; set; }
        public long? NumeroLoteNfem { get; set; }
        public DateTime? DataTransmissaoNfem { get; set; }
        public int? EmpresaOriginalTrans { get; set; }
        public int? RevendaOriginalTrans { get; set; }
        public long? OperacaoOriginalTrans { get; set; }
        public long? NfOriginalTrans { get; set; }
        public long? Refcruzada { get; set; }
        public int? Formulario { get; set; }
        public int? RevendaRefcruzada { get; set; }
        public int? UsadoCrEmpresa { get; set; }
        public int? UsadoCrRevenda { get; set; }
        public long? UsadoCrTitulo { get; set; }
        /// <summary>
        /// UsadoCrDuplicata and UsadoCrTipo below are each capped at 2 characters. The other
        /// UsadoCr members are plain nullable numbers with no limit.
        /// </summary>
        [MaxLength(2)]
        public string UsadoCrDuplicata { get; set; }
        public int? UsadoCrCliente { get; set; }
        [MaxLength(2)]
        public string UsadoCrTipo { get; set; }
        public int? ContadorCupomFiscal { get; set; }
        public long? NumeroDav { get; set; }
        [MaxLength(250)]
        public string NfseChaveAcesso { get; set; }
        public long? NfseNumeroNota { get; set; }
        [MaxLength(60)]
        public string NfseProtocoloEnvio { get; set; }
        public char? BaseIssqnBruta { get; set; }
        [MaxLength(10)]
        public string NfeWebservice { get; set; }
        public decimal? BaseIcmsFsee { get; set; }
        public decimal? ValIsentoFsee { get; set; }
        public decimal? ValOutrosFsee { get; set; }
        public decimal? DiferIcmsReduzFsee { get; set; }
        /// <summary>
        /// NfReferencialNota, Serie, Transacao and Contador mirror the types and lengths of
        /// NumeroNotaFiscal, SerieNotaFiscal, TipoTransacao and Contador. One record's identifying
        /// values therefore fit here unchanged. Unlike those, none of them is required, so a
        /// reference with only some parts set still validates.
        /// </summary>
        public long? NfReferencialNota { get; set; }
        [MaxLength(5)]
        public string NfReferencialSerie { get; set; }
        [MaxLength(3)]
        public string NfReferencialTransacao { get; set; }
        public int? NfReferencialContador { get; set; }
        public char? NfAjuste { get; set; }
        public int? Cstat { get; set; }
        public char? SomouImpostosTotnf { get; set; }
        [MaxLength(60)]
        public string ChaveSap { get; set; }
        public DateTime? DthrIntegracaoSap { get; set; }
        public char? SomarIiTotalNf { get; set; }
        public long? NfseDoCupom { get; set; }
        public long? ContratoLocacao { get; set; }
        public int? CepLocalServico { get; set; }
        [MaxLength(5)]
        public string SnfOrigemNfcontranota { get; set; }
        [MaxLength(3)]
        public string TnfOrigemNfcontranota { get; set; }
        public int? CnfOrigemNfcontranota { get; set; }
        public char? NfDespesaAbateuIssqn { get; set; }
        public char? NfDespesaValLiquido { get; set; }
        public char? NfFormularioSeg { get; set; }
        public char? NfImpressaoLiquido { get; set; }
        public char? BaseIcmsRetidoBruto { get; set; }
        public char? NfAjusteEstorno { get; set; }
        public int? RevendaProcesso { get; set; }
        public char? IntegraSpedPisCofins { get; set; }
        public decimal? TotSuframa { get; set; }
        public decimal? ValBaseIssqnRetido { get; set; }
        public decimal? IcmsDesonerado { get; set; }
        public int? MotivoDesoneracao { get; set; }
        /// <summary>
        /// Another rate typed double?; mixing it with decimal amounts such as ValImpostoRenda needs
        /// an explicit cast.
        /// </summary>
        public double? PctIrrf { get; set; }
        [MaxLength(20)]
        public string CodigoDarf { get; set; }
        [MaxLength(44)]
        public string DpecChaveNfe { get; set; }
        public int? DpecCstat { get; set; }
        public DateTime? DpecDthrRegistro { get; set; }
        [MaxLength(20)]
        public string DpecNroRegistro { get; set; }
        [MaxLength(255)]
        public string NfeXmotivo { get; set; }
        public char? NfeFormaEnvio { get; set; }
        public decimal? ValBaseMajoracaoCofins { get; set; }
        public decimal? ValMajoracaoCofins { get; set; }
        public char? TipoNfDespesa { get; set; }
        public char? DeduzIcmsFpfCustoPeca { get; set; }
        public char? TipoIndustrializacao { get; set; }
        public int? CodRetencaoReceitaFederal { get; set; }
        public int? CodRetReceitaFederalIr { get; set; }
        public decimal? ValDeducao { get; set; }
        /// <summary>
        /// Paired with SerieNotaFiscalSubs, TipoTransacaoSubs and ContadorSubs further down. Those
        /// carry the same 5- and 3-character limits as the required series and type.
        /// </summary>
        public long? NumeroNotaFiscalSubs { get; set; }
        public char? SomarIcmsstBasePiscofins { get; set; }
        public decimal? ValAfrmm { get; set; }
        [MaxLength(300)]
        public string NfseOutrasObs { get; set; }
        public char? SomaIcmsNormalCusto { get; set; }
        public decimal? DescontoIcmsRetido { get; set; }
        public char? RegimeEspecialSt { get; set; }
        public char? ConsideraIcmsStXml { get; set; }
        [MaxLength(44)]
        public string NfeReferencialChaveAcesso { get; set; }
        public int? FatoperacaoOriginalPt { get; set; }
        public decimal? ValRetencaoPis { get; set; }
        public decimal? ValRetencaoCofins { get; set; }
        public char? EntradaIndustrializacao { get; set; }
        public char? CalcularIcmsStBruto { get; set; }
        public char? NfseSubstituicao { get; set; }
        public int? OperOrigRemAOrdem { get; set; }
        public decimal? ValCreditoIcmsSimplesNac { get; set; }
        public char? NumeroNotaFiscalSubsDl { get; set; }
        public decimal? ValIcmsPartilUfRem { get; set; }
        public decimal? ValIcmsPartilUfDest { get; set; }
        public decimal? ValIcmsCombPobreza { get; set; }
        public decimal? ValBcicmsUfDest { get; set; }
        /// <summary>
        /// NumeroNotaDebito is a string capped at 15 characters, not a numeric type like the other
        /// note numbers. Leading zeros and non-digit characters are kept as given.
        /// </summary>
        [MaxLength(15)]
        public string NumeroNotaDebito { get; set; }
        [MaxLength(20)]
        public string NumeroAutorizacaoCartao { get; set; }
        public long? ContatoNfsimplesFatura { get; set; }
        public char? NfSimplesFatura { get; set; }
        public char? EncomendaEntregaFutura { get; set; }
        public decimal? ValInssRetidoEmpresa { get; set; }
        public decimal? ValSomaMei { get; set; }
        public char? NfDebitoCredito { get; set; }
        [MaxLength(22)]
        public string NotaEmpenho { get; set; }
        [MaxLength(100)]
        public string ContatoNfsimplesFatSai { get; set; }
        public char? NfSimplesFatSai { get; set; }
        public char? EncomendaVendaFutura { get; set; }
        public char? NotaOrdem { get; set; }
        public char? ConsiderarIpiCredito { get; set; }
        public char? EhAdjudicacao { get; set; }
        [MaxLength(100)]
        public string NomeArqDanfe { get; set; }
        public DateTime? DtaEntradaSaidaNfe { get; set; }
        public decimal? ValBcFcp { get; set; }
        public char? EhRemessaGarantia { get; set; }
        public long? NumeroCfeSat { get; set; }
        public long? SerieCfeSat { get; set; }
        public int? CodigosPagtoIrReinf { get; set; }
        public int? CodigosPagtoPccReinf { get; set; }
        public char? TipoDiferIcmsMgSp { get; set; }
        public char? EnviadoDatalake { get; set; }
        public DateTime? DtaEnviadoDatalake { get; set; }
        public decimal? ValBcfcpSt { get; set; }
        public decimal? ValFcpSt { get; set; }
        public char? TransferenciaAutomatica { get; set; }
        public decimal? ValFundoReserva { get; set; }
        public decimal? ValDescIncondicional { get; set; }
        public char? OrigemBircarRenault { get; set; }
        public char? FretePorConta { get; set; }
        public decimal? BaseInss { get; set; }
        public int? AidfNumeroNf { get; set; }
        public int? AidfAnoNf { get; set; }
        public decimal? ValIcmsDiferido { get; set; }
        public decimal? ValCustoMedioTerceiros { get; set; }
        public char? CalcBaseIcmsLeiMg { get; set; }
        public decimal? BasestNaoDestacado { get; set; }
        public decimal? ValorstNaoDestacado { get; set; }
        public decimal? BaseIcmsstOrigEntrada { get; set; }
        public decimal? ValIcmsstOrigEntrada { get; set; }
        public char? IcmsdesoneradoDescontadonota { get; set; }
        public int? RevendaCompromisso { get; set; }
        [MaxLength(15)]
        public string NumOtc { get; set; }
        public char? NfSemrateio { get; set; }
        /// <summary>
        /// Same 5-character limit as SerieNotaFiscal. A series copied from the required fields
        /// always fits.
        /// </summary>
        [MaxLength(5)]
        public string SerieNotaFiscalSubs { get; set; }
        [MaxLength(3)]
        public string TipoTransacaoSubs { get; set; }
        public int? ContadorSubs { get; set; }
        public char? EnviadoSvt { get; set; }
        public char? ConsiderarPiscofinsXml { get; set; }
        public DateTime? DtaCancelamentoNotaNissandi { get; set; }
        public char? SubstPiscofinsPeca { get; set; }
        public char? NfIntegracaoEl { get; set; }
        public char? NfPendenteFinanceiroEl { get; set; }
        public char? NfPendenteContabilEl { get; set; }
        public char? StatusEnvioDome { get; set; }
        public char? TipoProcessoDome { get; set; }
        /// <summary>
        /// These three Base/Valor pairs are plain nullable decimals with no rule linking each base
        /// to its value. Consistency between them is left to the code that fills them.
        /// </summary>
        public decimal? InssBase { get; set; }
        public decimal? InssValor { get; set; }
        public decimal? RatBase { get; set; }
        public decimal? RatValor { get; set; }
        public decimal? SenarBase { get; set; }
        public decimal? SenarValor { get; set; }
        /// <summary>
        /// Non-nullable and not [Required], unlike its neighbors. An unset instance reports 0
        /// rather than null, so a caller cannot tell "not computed" from a real zero cost.
        /// </summary>
        public decimal TotCustoMedioAjustado { get; set; }
        /// <summary>
        /// String is the same type as string. With no Required or MaxLength, null, empty and any
        /// length all pass validation.
        /// </summary>
        public String OrigemFabrica { get; set; }
        /// <summary>
        /// From here members carry [Column] with the exact upper-case column name. Renaming the
        /// property leaves the mapped column unchanged, while editing the attribute text changes
        /// which column is read and written.
        /// </summary>
        [Column("INTEGRADO_API")]
        public char? IntegradoApi { get; set; }
        /// <summary>
        /// The CTE amounts that follow are independent nullable decimals. Nothing here sums them
        /// into a total, so any of them may stay null.
        /// </summary>
        [Column("VAL_SEST_SENAT_CTE")]
        public decimal? ValSestSenatCte { get; set; }
        [Column("VAL_DESCONTO_CTE")]
        public decimal? ValDescontoCte { get; set; }
        [Column("VAL_PEDAGIO_DESPESA_CTE")]
        public decimal? ValPedagioDespesaCte { get; set; }
        [Column("VAL_ANTECIPACAO_CTE")]
        public decimal? ValAntecipacaoCte { get; set; }
        [Column("VAL_FALTA_MERCADORIA_CTE")]
        public decimal? ValFaltaMercadoriaCte { get; set; }
        [Column("VAL_SEGURO_CTE")]
        public decimal? ValSeguroCte { get; set; }
        [Column("VAL_OUTRAS_DESPESAS_CTE")]
        public decimal? ValOutrasDespesasCte { get; set; }
        [Column("INDOBRA")]
        public char? Indobra { get; set; }
        /// <summary>
        /// The two attributes act independently: Column fixes the name CNO, and MaxLength(14)
        /// applies only to a value that is present.
        /// </summary>
        [MaxLength(14)]
        [Column("CNO")]
        public string Cno { get; set; }
        [Column("NF_DESPESA_ABATEU_PCC")]
        public char? NfDespesaAbateuPcc { get; set; }
        [Column("DRARORO_IVV_ID_FOTO_ASS_CLIENTE")]
        public long? DraroroIvvIdFotoAssCliente { get; set; }
        [Column("DRARORO_IVV_ID_FOTO_ASS_REVENDA")]
        public long? DraroroIvvIdFotoAssRevenda { get; set; }
        [Column("DRARORO_IVV_ENVIADO")]
        public char? DraroroIvvEnviado { get; set; }
        [Column("GALRAREN_STATUS_ENVIO")]
        public char? GalrarenStatusEnvio { get; set; }
        /// <summary>
        /// GalrarenStatusEnvio above is one character, while this protocol allows 20, the
        /// integration status 40 and the message 100. A longer external response must be shortened
        /// before validation.
        /// </summary>
        [MaxLength(20)]
        [Column("GALRAREN_NUMERO_PROTOCOLO")]
        public string GalrarenNumeroProtocolo { get; set; }
        [MaxLength(40)]
        [Column("GALRAREN_STATUS_INTEGRACAO")]
        public string GalrarenStatusIntegracao { get; set; }
        [MaxLength(100)]
        [Column("GALRAREN_MENSAGEM_INTEGRACAO")]
        public string GalrarenMensagemIntegracao { get; set; }
        [Column("GALRAREN_DATA_INTEGRACAO")]
        public DateTime? GalrarenDataIntegracao { get; set; }
        [Column("RATEIO_PIS_COFINS_FPF_TUDO")]
        public char? RateioPisCofinsFpfTudo { get; set; }
        [Column("BASE_COFINS_OUTROS_SEM_ICMS")]
        public decimal? BaseCofinsOutrosSemIcms { get; set; }
        [Column("COFINS_OUTROS_SEM_ICMS")]
        public decimal? CofinsOutrosSemIcms { get; set; }
        [Column("BASE_PIS_OUTROS_SEM_ICMS")]
        public decimal? BasePisOutrosSemIcms { get; set; }
        [Column("PIS_OUTROS_SEM_ICMS")]
        public decimal? PisOutrosSemIcms { get; set; }
        [Column("VAL_BASE_PIS_SEM_ICMS")]
        public decimal? ValBasePisSemIcms { get; set; }
        [Column("VAL_PIS_SEM_ICMS")]
        public decimal? ValPisSemIcms { get; set; }
        [Column("VAL_BASE_COFINS_SEM_ICMS")]
        public decimal? ValBaseCofinsSemIcms { get; set; }
        [Column("VAL_COFINS_SEM_ICMS")]
        public decimal? ValCofinsSemIcms { get; set; }
        [Column("DTA_PREVISAO_RECEBIMENTO_WMS")]
        public DateTime? DtaPrevisaoRecebimentoWms { get; set; }
        [Column("VAL_FCP_DIFERIDO")]
        public decimal? ValFcpDiferido { get; set; }
        [Column("VAL_FCP_EFETIVO")]
        public decimal? ValFcpEfetivo { get; set; }
        [Column("SOMA_ICMS_ANTECIPADO_CUSTO")]
        public char? SomaIcmsAntecipadoCusto { get; set; }
        [Column("BASE_ICMS_ANTECIPADO")]
        public decimal? BaseIcmsAntecipado { get; set; }
        [Column("VAL_ICMS_ANTECIPADO")]
        public decimal? ValIcmsAntecipado { get; set; }
        [Column("END_CLIENTE_EMISSAO_NF_SER")]
        public int? EndClienteEmissaoNfSer { get; set; }
        [Column("NRO_OS")]
        public int? NroOs { get; set; }
        [Column("END_CLIENTE_EMISSAO_NF_PEC")]
        public int? EndClienteEmissaoNfPec { get; set; }
        [Column("BASE_DIFERENCA_ICMS_REDUZIDO")]
        public decimal? BaseDiferencaIcmsReduzido { get; set; }
        [MaxLength(8)]
        [Column("PEDIDO_CUMPAS")]
        public string PedidoCumpas { get; set; }
        [Column("PROCESSO_CUMMINS")]
        public char? ProcessoCummins { get; set; }
        [Column("VAL_DIFAL_FCP")]
        public decimal? ValDifalFcp { get; set; }
        [Column("VAL_BC_FCP_OUTROS")]
        public decimal? ValBcFcpOutros { get; set; }
        [Column("VAL_FCP_OUTROS")]
        public decimal? ValFcpOutros { get; set; }
        /// <summary>
        /// Named like the decimal amounts around it, but typed char?, so it holds one character,
        /// not a value. Reading it as a number would need an explicit conversion.
        /// </summary>
        [Column("VAL_IPI_CUSTO")]
        public char? ValIpiCusto { get; set; }
        /// <summary>
        /// The five VEIPAGTO_ columns are separate nullable ints, and nothing here ties them
        /// together, so any subset may be null.
        /// </summary>
        [Column("VEIPAGTO_EMPRESA")]
        public int? VeipagtoEmpresa { get; set; }
        [Column("VEIPAGTO_REVENDA")]
        public int? VeipagtoRevenda { get; set; }
        [Column("VEIPAGTO_PROPOSTA")]
        public int? VeipagtoProposta { get; set; }
        [Column("VEIPAGTO_NEGOCIACAO")]
        public int? VeipagtoNegociacao { get; set; }
        [Column("VEIPAGTO_NUMERO_PAGAMENTO")]
        public int? VeipagtoNumeroPagamento { get; set; }
        /// <summary>
        /// A rate typed double?, like the Aliq members. Using it against decimal bases needs a
        /// cast.
        /// </summary>
        [Column("PCT_REDUCAO_PISCOF")]
        public double? PctReducaoPiscof { get; set; }
        [Column("STATUS_TABELA_BITRIBUTACAO")]
        public char? StatusTabelaBitributacao { get; set; }
        [Column("NF_FECHA_MOV_INT")]
        public char? NfFechaMovInt { get; set; }
        [Column("VAL_BCFCP_ST_ARECOLHER")]
        public decimal? ValBcfcpStArecolher { get; set; }
        [Column("VAL_FCP_ST_ARECOLHER")]
        public decimal? ValFcpStArecolher { get; set; }
        [Column("VAL_TXSISCOMEX")]
        public decimal? ValTxsiscomex { get; set; }
        [Column("VAL_PESO_LIQUIDO")]
        public decimal? ValPesoLiquido { get; set; }
        /// <summary>
        /// CalculaFunrural is a flag set beside three Base/Val pairs that repeat the INSS, RAT and
        /// SENAR amounts held in InssBase through SenarValor above. Nothing in this class keeps the
        /// two sets consistent.
        /// </summary>
        [Column("CALCULA_FUNRURAL")]
        public char? CalculaFunrural { get; set; }
        [Column("BASE_INSS_FUNRURAL")]
        public decimal? BaseInssFunrural { get; set; }
        [Column("VAL_INSS_FUNRURAL")]
        public decimal? ValInssFunrural { get; set; }
        [Column("BASE_RAT_FUNRURAL")]
        public decimal? BaseRatFunrural { get; set; }
        [Column("VAL_RAT_FUNRURAL")]
        public decimal? ValRatFunrural { get; set; }
        [Column("BASE_SENAR_FUNRURAL")]
        public decimal? BaseSenarFunrural { get; set; }
        [Column("VAL_SENAR_FUNRURAL")]
        public decimal? ValSenarFunrural { get; set; }
        /// <summary>
        /// Same 5-character limit as SerieNotaFiscal, so a series taken from the required fields
        /// fits here.
        /// </summary>
        [MaxLength(5)]
        [Column("SERIE_NF_REFERENTE_NFCE")]
        public string SerieNfReferenteNfce { get; set; }
        [Column("NOTA_REFERENTE_NFCE")]
        public char? NotaReferenteNfce { get; set; }
        /// <summary>
        /// The property name and the column name differ: a mapper honoring [Column] reads and
        /// writes BASE_DESCONTO_IRRF for BaseImpostoRenda. Searching the schema by property name
        /// will not find this column.
        /// </summary>
        [Column("BASE_DESCONTO_IRRF")]
        public decimal? BaseImpostoRenda { get; set; }
        #endregion colunas

    }
}
