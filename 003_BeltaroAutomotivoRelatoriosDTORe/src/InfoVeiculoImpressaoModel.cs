/*
 * Flat model holding one vehicle record: identifiers, descriptive text, dates, decimal amounts,
 * double percentages, optional photo bytes and groups of fields that refer to related notes and
 * people. Validation is declarative only. A validator or model binder reads the attributes, and
 * nothing here computes or cross-checks fields. Non-nullable members carry Required, most with a
 * Range or MaxLength as well. Nullable members are optional: null passes both MaxLength and
 * Required-free checks, so their limits apply only when a value is present.
 */
using System.ComponentModel.DataAnnotations;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests;

public class InfoVeiculoImpressaoModel
{
    /// <summary>
    /// Range bounds are inclusive, so 999999 passes, and 1000000 or any negative number fails with
    /// the six-digit message. Required can only fail on null, which an int never is, so Range is
    /// the check that applies here.
    /// </summary>
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int Empresa { get; set; }

    /// <summary>
    /// Required rejects null, empty or whitespace-only text, and MaxLength then counts characters,
    /// so a 21-character value fails here.
    /// </summary>
    [Required]
    [MaxLength(20)]
    public string Veiculo { get; set; }

    [Required]
    [MaxLength(10)]
    public string Cor { get; set; }

    /// <summary>
    /// Only an upper bound of 17 characters is set, so shorter non-empty values are also accepted.
    /// </summary>
    [Required]
    [MaxLength(17)]
    public string Chassi { get; set; }

    /// <summary>
    /// The four Tributa fields share the same inclusive 0–99999 range; 99999 passes, and 100000
    /// fails with the five-digit message.
    /// </summary>
    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int TributaFrete { get; set; }

    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int TributaSeguro { get; set; }

    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int TributaVeiculo { get; set; }

    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int TributaOpcionais { get; set; }

    /// <summary>
    /// Allows 0–999, so 1000 fails. RevendaOrigem below is narrower, with 0–99.
    /// </summary>
    [Required]
    [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
    public int Departamento { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int RevendaOrigem { get; set; }

    [Required]
    [MaxLength(10)]
    public string Formula { get; set; }

    /// <summary>
    /// ClienteReserva and Pedido carry no attributes, so any int or null is accepted.
    /// </summary>
    public int? ClienteReserva { get; set; }

    public int? Pedido { get; set; }

    [Required]
    [MaxLength(2)]
    public string Situacao { get; set; }

    [Required]
    [MaxLength(20)]
    public string Modelo { get; set; }

    /// <summary>
    /// A char cannot be null, so Required never fails here; an unset value holds '\0' and still
    /// passes, and no set of allowed letters is enforced.
    /// </summary>
    [Required]
    public char TipoComercializacao { get; set; }

    /// <summary>
    /// The widest text limit in the model: up to 900 characters, and it must not be empty or
    /// whitespace.
    /// </summary>
    [Required]
    [MaxLength(900)]
    public string DesVeiculo { get; set; }

    [Required]
    public char NovoUsado { get; set; }

    /// <summary>
    /// The required DateTime fields are never null, so an unset DateTime.MinValue passes. No
    /// ordering between the entry, factory and correction dates is checked.
    /// </summary>
    [Required]
    public DateTime DtaEntrada { get; set; }

    [Required]
    public DateTime DtaFatFabrica { get; set; }

    [Required]
    public DateTime DtaInicioCorrecao { get; set; }

    /// <summary>
    /// The required decimal and double values have no Range, so zero and negative amounts pass
    /// validation.
    /// </summary>
    [Required]
    public decimal ValCompra { get; set; }

    [Required]
    public decimal ValCustoContabil { get; set; }

    [Required]
    public double AliquotaIpi { get; set; }

    [Required]
    public char Reservado { get; set; }

    [Required]
    public char TipoVeiculo { get; set; }

    /// <summary>
    /// From here on, most members are nullable and optional: null skips every attribute attached to
    /// them.
    /// </summary>
    public DateTime? DtaVenda { get; set; }

    public DateTime? DtaFimCorrecao { get; set; }

    public DateTime? DtaCompraFabrica { get; set; }

    public decimal? PrecoConcessionaria { get; set; }

    public int? NotificacaoCredito { get; set; }

    public DateTime? DtaNotificacaoCredito { get; set; }

    public decimal? ValComissaoConcessionaria { get; set; }

    public decimal? ValComissaoVendedor { get; set; }

    /// <summary>
    /// MaxLength(-1) means no length limit, so a photo array of any size passes, and null is
    /// accepted as well.
    /// </summary>
    [MaxLength(-1)]
    public byte[]? FotoFrente { get; set; }

    [MaxLength(-1)]
    public byte[]? FotoTraseira { get; set; }

    [MaxLength(-1)]
    public byte[]? FotoLateral { get; set; }

    [MaxLength(-1)]
    public byte[]? FotoInterna { get; set; }

    public DateTime? DtaRecompra { get; set; }

    public decimal? PlanoCapitalizacao { get; set; }

    public long? PosicaoFiscal { get; set; }

    public DateTime? DtaReserva { get; set; }

    public int? EmpresaVendedorReserva { get; set; }

    public int? RevendaVendedorReserva { get; set; }

    public int? VendedorReserva { get; set; }

    public DateTime? DtaFimReserva { get; set; }

    /// <summary>
    /// Limited to 40 characters when present.
    /// </summary>
    [MaxLength(40)]
    public string? ObservacaoReserva { get; set; }

    public int? EmpresaVendedorVeiculo { get; set; }

    public int? RevendaVendedorVeiculo { get; set; }

    public int? VendedorVeiculo { get; set; }

    public int? EmpresaVendedorVd { get; set; }

    public int? RevendaVendedorVd { get; set; }

    public int? VendedorVd { get; set; }

    /// <summary>
    /// The Nffrete fields form a group: two ints, a long number, a series up to 5 characters, a
    /// transaction code up to 3 characters and a counter. Each member may be null on its own, so a
    /// partly filled group still validates.
    /// </summary>
    public int? EmpresaNffrete { get; set; }

    public int? RevendaNffrete { get; set; }

    public long? NumeroNotaFiscalNffrete { get; set; }

    [MaxLength(5)]
    public string? SerieNotaFiscalNffrete { get; set; }

    [MaxLength(3)]
    public string? TipoTransacaoNffrete { get; set; }

    public int? ContadorNffrete { get; set; }

    /// <summary>
    /// The Nfsaida group follows the same pattern and limits as the Nffrete group.
    /// </summary>
    public int? EmpresaNfsaida { get; set; }

    public int? RevendaNfsaida { get; set; }

    public long? NumeroNotaNfsaida { get; set; }

    [MaxLength(5)]
    public string? SerieNotaFiscalNfsaida { get; set; }

    [MaxLength(3)]
    public string? TipoTransacaoNfsaida { get; set; }

    public int? ContadorNfsaida { get; set; }

    public int? NumeroPortas { get; set; }

    /// <summary>
    /// The VendaDireta fields reuse the 5-character series and 3-character transaction limits,
    /// without the leading int pair.
    /// </summary>
    public long? NumeroNotaVendaDireta { get; set; }

    [MaxLength(5)]
    public string? SerieNotaFiscalVendaDireta { get; set; }

    [MaxLength(3)]
    public string? TipoTransacaoVendaDireta { get; set; }

    public int? ContadorVendaDireta { get; set; }

    /// <summary>
    /// The Nfentrada group uses the same shape and limits again.
    /// </summary>
    public int? EmpresaNfentrada { get; set; }

    public int? RevendaNfentrada { get; set; }

    public long? NumeroNotaNfentrada { get; set; }

    [MaxLength(5)]
    public string? SerieNotaNfentrada { get; set; }

    [MaxLength(3)]
    public string? TipoTransacaoNfentrada { get; set; }

    public int? ContadorNfentrada { get; set; }

    public decimal? ValPresenteVenda { get; set; }

    public int? Quilometragem { get; set; }

    /// <summary>
    /// Limited to 144 characters when present.
    /// </summary>
    [MaxLength(144)]
    public string? Opcionais { get; set; }

    public int? RevendaBanco { get; set; }

    public int? Banco { get; set; }

    public decimal? ValorGarantia { get; set; }

    public DateTime? DtaInclusaoGarantia { get; set; }

    public DateTime? DtaBaixaGarantia { get; set; }

    [MaxLength(10)]
    public string? NumeroNotaGarantia { get; set; }

    [MaxLength(2)]
    public string? SituacaoAuxiliar { get; set; }

    [MaxLength(20)]
    public string? Localizacao { get; set; }

    public int? FornecedorVendadireta { get; set; }

    public int? ModalidadeVendaLorneren { get; set; }

    public char? IpiVenda { get; set; }

    public decimal? PrecoMinimoComercializacao { get; set; }

    public char? TipoVenda { get; set; }

    /// <summary>
    /// This is a required field in the middle of the optional block, limited to the inclusive range
    /// 0–999.
    /// </summary>
    [Required]
    [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
    public int CategoriaVeiculo { get; set; }

    public decimal? ValHoldback { get; set; }

    public decimal? ValBonus { get; set; }

    public decimal? ValFloorPlan { get; set; }

    public decimal? ValContribuicao { get; set; }

    [MaxLength(3)]
    public string? FormaAquisicao { get; set; }

    /// <summary>
    /// Like the other photo fields, it has no size limit.
    /// </summary>
    [MaxLength(-1)]
    public byte[]? FotoDocumento { get; set; }

    /// <summary>
    /// These optional char flags accept any character or null; no allowed values are checked.
    /// </summary>
    public char? EnviaFotoFrente { get; set; }

    public char? EnviaFotoTraseira { get; set; }

    public char? EnviaFotoLateral { get; set; }

    public char? EnviaFotoInterna { get; set; }

    public char? EnviaFotoDocumento { get; set; }

    public char? PagoFabrica { get; set; }

    public char? VdPagaFabrica { get; set; }

    public int? EmpresaAfx { get; set; }

    public int? RevendaAfx { get; set; }

    public long? BemAfx { get; set; }

    public int? AgregadoAfx { get; set; }

    public char? LocadoControleLocacoes { get; set; }

    public long? LocPropostaReserva { get; set; }

    public long? LocContratoReserva { get; set; }

    public char? Alienado { get; set; }

    /// <summary>
    /// Five optional FpJuros/FpDias pairs. No Range is set, so negative values pass, and one member
    /// of a pair may be null without the other.
    /// </summary>
    public double? FpJuros1 { get; set; }

    public int? FpDias1 { get; set; }

    public double? FpJuros2 { get; set; }

    public int? FpDias2 { get; set; }

    public double? FpJuros3 { get; set; }

    public int? FpDias3 { get; set; }

    public double? FpJuros4 { get; set; }

    public int? FpDias4 { get; set; }

    public double? FpJuros5 { get; set; }

    public int? FpDias5 { get; set; }

    public DateTime? DtaRevisaoEntrega { get; set; }

    public int? UsuRevisaoEntrega { get; set; }

    public char? EnviadoH3s { get; set; }

    public char? ExibeEstoqueveicMmc { get; set; }

    /// <summary>
    /// The percentage doubles have no bounds, so a value such as 150 is accepted.
    /// </summary>
    public double? PctPisImporta { get; set; }

    public double? PctCofinsImporta { get; set; }

    public double? PctBasePis { get; set; }

    public double? PctBaseCofins { get; set; }

    public DateTime? DtaInicioCorrecaoPosvenda { get; set; }

    public DateTime? DtaFimCorrecaoPosvenda { get; set; }

    /// <summary>
    /// Limited to 12 characters when present.
    /// </summary>
    [MaxLength(12)]
    public string? VersaoRenault { get; set; }

    public char? ExibeSiteCarclick { get; set; }

    public int? QtdParcelas { get; set; }

    /// <summary>
    /// Limited to 36 characters when present.
    /// </summary>
    [MaxLength(36)]
    public string? CodigoFci { get; set; }

    public double? PrcImportacaoCi { get; set; }

    public char? OrigemVeiculo { get; set; }

    public double? PctImpostoImportacao { get; set; }

    public double? AliqMajoracaoCofins { get; set; }

    [MaxLength(50)]
    public string? VeiObs { get; set; }

    public DateTime? DtaEntradaEstoque { get; set; }

    public char? ComAvalias { get; set; }

    [MaxLength(400)]
    public string? DesAvalias { get; set; }

    public int? UsuRespComunicado { get; set; }

    public DateTime? DtaComunicado { get; set; }

    public int? UsuRespTransferencia { get; set; }

    public DateTime? DtaTransferencia { get; set; }

    public int? CfopVendaDireta { get; set; }

    public int? Cest { get; set; }

    public int? CodigoExtarifario { get; set; }

    public int? TipoReserva { get; set; }

    /// <summary>
    /// SituacaoDesbloqueio allows at most 2 characters, and MotivoBloqueio at most 100.
    /// </summary>
    [MaxLength(2)]
    public string? SituacaoDesbloqueio { get; set; }

    [MaxLength(100)]
    public string? MotivoBloqueio { get; set; }

    public decimal? PrecoTemp { get; set; }

    /// <summary>
    /// Both GTIN strings allow up to 15 characters. Only the length is checked, not the digits or
    /// the check digit.
    /// </summary>
    [MaxLength(15)]
    public string? CodEanGtin { get; set; }

    [MaxLength(15)]
    public string? CodEanTribGtin { get; set; }

    public int? IdVersao { get; set; }

    public char? EnviadoDatalake { get; set; }

    public DateTime? DtaEnviadoDatalake { get; set; }

    public int? CodSegmentoNcm { get; set; }

    [MaxLength(10)]
    public string? CodFipe { get; set; }

    public DateTime? DtaCancNotaVendaDireta { get; set; }

    public int? RevendaTransfSelrozo { get; set; }

    [MaxLength(10)]
    public string? CorInterna { get; set; }

    /// <summary>
    /// The extra photo arrays have no size limit either.
    /// </summary>
    [MaxLength(-1)]
    public byte[]? FotoExtra1 { get; set; }

    [MaxLength(-1)]
    public byte[]? FotoExtra2 { get; set; }

    [MaxLength(-1)]
    public byte[]? FotoChassi { get; set; }

    public char? DespachanteRestricao { get; set; }

    [MaxLength(400)]
    public string? DespachanteComentario { get; set; }

    public int? MOrdem { get; set; }

    public double? PerComissaoConcessionaria { get; set; }

    /// <summary>
    /// Both barcode strings allow up to 30 characters.
    /// </summary>
    [MaxLength(30)]
    public string? CodBarra { get; set; }

    [MaxLength(30)]
    public string? CodBarraTrib { get; set; }

    public long? IdTransferencia { get; set; }

    /// <summary>
    /// Only an upper limit of 2 is set, so a single character also passes.
    /// </summary>
    [MaxLength(2)]
    public string? UfEmplacamento { get; set; }

    public double? ValDocumentacao { get; set; }

    public char? DisponivelEcommerce { get; set; }

    public decimal? PrecoEcommerce { get; set; }

    /// <summary>
    /// Limited to 50 characters when present.
    /// </summary>
    [MaxLength(50)]
    public string? NfeChaveAcessoVendaDireta { get; set; }

    [MaxLength(3)]
    public string? CodModeloNfVendaDireta { get; set; }

    public decimal? ValMulta { get; set; }

    public decimal? ValIof { get; set; }

    public decimal? ValMora { get; set; }

    /// <summary>
    /// There are no attributes on this field, so any int or null is accepted.
    /// </summary>
    public int? Indtot { get; set; }

    /// <summary>
    /// A second block of required fields starts here. DesModelo allows up to 100 characters and
    /// DesCor up to 40, and neither may be empty.
    /// </summary>
    [Required]
    [MaxLength(100)]
    public string DesModelo { get; set; }

    [Required]
    [MaxLength(40)]
    public string DesCor { get; set; }

    /// <summary>
    /// Allows the inclusive range 0–999.
    /// </summary>
    [Required]
    [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
    public int Familia { get; set; }

    [Required]
    [MaxLength(40)]
    public string NomeMarca { get; set; }

    /// <summary>
    /// Both year fields allow 0–9999, so 1999 passes but 0 passes too; no relation between the two
    /// years is checked.
    /// </summary>
    [Required]
    [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
    public int AnoFabricacao { get; set; }

    [Required]
    [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
    public int AnoModelo { get; set; }

    /// <summary>
    /// At most 7 characters when present; no format is enforced.
    /// </summary>
    [MaxLength(7)]
    public string? Placa { get; set; }

    [MaxLength(40)]
    public string? Observacao { get; set; }

    /// <summary>
    /// Required cannot fail on a char, as with the other char fields.
    /// </summary>
    [Required]
    public char Combustivel { get; set; }

    /// <summary>
    /// The trailing members are optional: SerieNota is limited to 5 characters and Nome to 70, and
    /// the numeric fields are unchecked.
    /// </summary>
    public long? NumeroNota { get; set; }

    [MaxLength(5)]
    public string? SerieNota { get; set; }

    public int? Cliente { get; set; }

    [MaxLength(70)]
    public string? Nome { get; set; }

    public decimal? TotNotaFiscal { get; set; }
}
