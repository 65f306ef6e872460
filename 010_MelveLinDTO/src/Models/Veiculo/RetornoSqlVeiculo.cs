/*
 * Holds one long, flat record of vehicle and model values with no methods, so its rules live only
 * in its types and DataAnnotations attributes. Validator.TryValidateObject checks Required on its
 * own, but MaxLength and Range are checked only when validateAllProperties is true. A string over
 * its MaxLength fails, so a 21-character Veiculo is rejected. Nullable members may be absent,
 * while plain value types always hold something, zero or '\0' when unset. Amounts mostly use
 * decimal, but rates and several prices use double, and C# has no implicit conversion between the
 * two.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornoSqlVeiculo
    {
        /// <summary>
        /// Required cannot catch an unset non-nullable int, because an int is never null. A record
        /// with no Empresa therefore reads 0 and passes validation.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }
        [Required]
        [MaxLength(10)]
        public string Cor { get; set; }
        /// <summary>
        /// A 17-character string passes and an 18-character one fails MaxLength. Required rejects
        /// null and, by default, empty or whitespace-only strings too.
        /// </summary>
        [Required]
        [MaxLength(17)]
        public string Chassi { get; set; }
        /// <summary>
        /// The four Tributa values are plain ints with no Range, so any int, negative numbers
        /// included, passes validation.
        /// </summary>
        [Required]
        public int TributaFrete { get; set; }
        [Required]
        public int TributaSeguro { get; set; }
        [Required]
        public int TributaVeiculo { get; set; }
        [Required]
        public int TributaOpcionais { get; set; }
        [Required]
        public int Departamento { get; set; }
        [Required]
        public int RevendaOrigem { get; set; }
        [Required]
        [MaxLength(10)]
        public string FormulaCusteio { get; set; }
        /// <summary>
        /// ClienteReserva and Pedido are nullable, so a missing value stays null instead of turning
        /// into 0.
        /// </summary>
        public int? ClienteReserva { get; set; }
        public int? Pedido { get; set; }
        /// <summary>
        /// At most two characters: "AB" passes and "ABC" fails. The same two-character cap applies
        /// to SituacaoAuxiliar and SituacaoDesbloqueio further down.
        /// </summary>
        [Required]
        [MaxLength(2)]
        public string Situacao { get; set; }
        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }
        /// <summary>
        /// A char holds exactly one character, so no MaxLength is needed. An unset value is '\0',
        /// which Required still accepts.
        /// </summary>
        [Required]
        public char TipoComercializacao { get; set; }
        [Required]
        [MaxLength(900)]
        public string DesVeiculo { get; set; }
        /// <summary>
        /// This member is char?, so unlike TipoComercializacao, Required does reject a null
        /// NovoUsado. TipoVeiculo below follows the same rule.
        /// </summary>
        [Required]
        public char? NovoUsado { get; set; }
        /// <summary>
        /// DtaEntrada and DtaFatFabrica are plain DateTime values. When unset they default to
        /// DateTime.MinValue and still pass Required.
        /// </summary>
        [Required]
        public DateTime DtaEntrada { get; set; }
        [Required]
        public DateTime DtaFatFabrica { get; set; }
        /// <summary>
        /// The type allows null, but Required fails validation when it is null, so
        /// DtaInicioCorrecao has to be set before the record is validated.
        /// </summary>
        [Required]
        public DateTime? DtaInicioCorrecao { get; set; }
        /// <summary>
        /// decimal keeps base-10 amounts exact, so ValCompra and ValCustoContabil add up without
        /// binary rounding.
        /// </summary>
        [Required]
        public decimal ValCompra { get; set; }
        [Required]
        public decimal ValCustoContabil { get; set; }
        /// <summary>
        /// AliquotaIpi is a double, so a value such as 0.1 has no exact binary form and an ==
        /// comparison against a literal can fail. Combining it with decimal amounts needs an
        /// explicit cast.
        /// </summary>
        [Required]
        public double AliquotaIpi { get; set; }
        [Required]
        public char Reservado { get; set; }
        [Required]
        public char? TipoVeiculo { get; set; }
        public DateTime? DtaVenda { get; set; }
        public DateTime? DtaFimCorrecao { get; set; }
        public DateTime? DtaCompraFabrica { get; set; }
        public decimal? PrecoConcessionaria { get; set; }
        public int? NotificacaoCredito { get; set; }
        public DateTime? DtaNotificacaoCredito { get; set; }
        public decimal? ValComissaoConcessionaria { get; set; }
        public decimal? ValComissaoVendedor { get; set; }
        /// <summary>
        /// MaxLength with no argument sets no numeric cap during validation, so an image of any
        /// size passes. With no Required, a null array passes as well.
        /// </summary>
        [MaxLength]
        public byte[] FotoFrente { get; set; }
        [MaxLength]
        public byte[] FotoTraseira { get; set; }
        [MaxLength]
        public byte[] FotoLateral { get; set; }
        [MaxLength]
        public byte[] FotoInterna { get; set; }
        public DateTime? DtaRecompra { get; set; }
        public decimal? PlanoCapitalizacao { get; set; }
        public long? PosicaoFiscal { get; set; }
        public DateTime? DtaReserva { get; set; }
        public int? EmpresaVendedorReserva { get; set; }
        public int? RevendaVendedorReserva { get; set; }
        public int? VendedorReserva { get; set; }
        public DateTime? DtaFimReserva { get; set; }
        /// <summary>
        /// Optional, but if ObservacaoReserva is set, a 41-character string fails validation.
        /// </summary>
        [MaxLength(40)]
        public string ObservacaoReserva { get; set; }
        public int? EmpresaVendedorVeiculo { get; set; }
        public int? RevendaVendedorVeiculo { get; set; }
        public int? VendedorVeiculo { get; set; }
        public int? EmpresaVendedorVd { get; set; }
        public int? RevendaVendedorVd { get; set; }
        public int? VendedorVd { get; set; }
        /// <summary>
        /// The Empresa, Revenda, number, series, transaction type and counter members repeat with
        /// the same types for the Nffrete, Nfsaida and Nfentrada suffixes. Series strings allow
        /// five characters and transaction types three; for example "12345" passes and "123456"
        /// fails.
        /// </summary>
        public int? EmpresaNffrete { get; set; }
        public int? RevendaNffrete { get; set; }
        public long? NumeroNotaFiscalNffrete { get; set; }
        [MaxLength(5)]
        public string SerieNotaFiscalNffrete { get; set; }
        [MaxLength(3)]
        public string TipoTransacaoNffrete { get; set; }
        public int? ContadorNffrete { get; set; }
        public int? EmpresaNfsaida { get; set; }
        public int? RevendaNfsaida { get; set; }
        public long? NumeroNotaNfsaida { get; set; }
        [MaxLength(5)]
        public string SerieNotaFiscalNfsaida { get; set; }
        [MaxLength(3)]
        public string TipoTransacaoNfsaida { get; set; }
        public int? ContadorNfsaida { get; set; }
        public int? NumeroPortas { get; set; }
        /// <summary>
        /// The VendaDireta group keeps the number, five-character series, three-character type and
        /// counter, but has no Empresa or Revenda members.
        /// </summary>
        public long? NumeroNotaVendaDireta { get; set; }
        [MaxLength(5)]
        public string SerieNotaFiscalVendaDireta { get; set; }
        [MaxLength(3)]
        public string TipoTransacaoVendaDireta { get; set; }
        public int? ContadorVendaDireta { get; set; }
        public int? EmpresaNfentrada { get; set; }
        public int? RevendaNfentrada { get; set; }
        public long? NumeroNotaNfentrada { get; set; }
        [MaxLength(5)]
        public string SerieNotaNfentrada { get; set; }
        [MaxLength(3)]
        public string TipoTransacaoNfentrada { get; set; }
        public int? ContadorNfentrada { get; set; }
        public decimal? ValPresenteVenda { get; set; }
        public int? Quilometragem { get; set; }
        /// <summary>
        /// Opcionais is a single string capped at 144 characters, not a collection. Any splitting
        /// into separate items happens outside this class.
        /// </summary>
        [MaxLength(144)]
        public string Opcionais { get; set; }
        public int? RevendaBanco { get; set; }
        public int? Banco { get; set; }
        public decimal? ValorGarantia { get; set; }
        public DateTime? DtaInclusaoGarantia { get; set; }
        public DateTime? DtaBaixaGarantia { get; set; }
        [MaxLength(10)]
        public string NumeroNotaGarantia { get; set; }
        [MaxLength(2)]
        public string SituacaoAuxiliar { get; set; }
        [MaxLength(20)]
        public string Localizacao { get; set; }
        public int? FornecedorVendadireta { get; set; }
        public int? ModalidadeVendaLorneren { get; set; }
        public char? IpiVenda { get; set; }
        public decimal? PrecoMinimoComercializacao { get; set; }
        public char? TipoVenda { get; set; }
        /// <summary>
        /// One of the few required members in the long optional tail. Being a plain int, an unset
        /// CategoriaVeiculo reads 0 and passes.
        /// </summary>
        [Required]
        public int CategoriaVeiculo { get; set; }
        public decimal? ValHoldback { get; set; }
        public decimal? ValBonus { get; set; }
        public decimal? ValFloorPlan { get; set; }
        public decimal? ValContribuicao { get; set; }
        [MaxLength(3)]
        public string FormaAquisicao { get; set; }
        /// <summary>
        /// FotoDocumento follows the same rule as the other photo arrays: no size cap and no
        /// Required, so null is valid.
        /// </summary>
        [MaxLength]
        public byte[] FotoDocumento { get; set; }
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
        /// Five numbered pairs follow, each a double? and an int?, running from FpJuros1 with
        /// FpDias1 to FpJuros5 with FpDias5. Either member of a pair can be null on its own.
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
        /// These percentage members are double?, so null means absent rather than zero, and a
        /// stored 0.0 is a real value.
        /// </summary>
        public double? PctPisImporta { get; set; }
        public double? PctCofinsImporta { get; set; }
        public double? PctBasePis { get; set; }
        public double? PctBaseCofins { get; set; }
        public DateTime? DtaInicioCorrecaoPosvenda { get; set; }
        public DateTime? DtaFimCorrecaoPosvenda { get; set; }
        [MaxLength(12)]
        public string VersaoRenault { get; set; }
        public char? ExibeSiteCarclick { get; set; }
        public int? QtdParcelas { get; set; }
        /// <summary>
        /// Thirty-six characters at most; a longer CodigoFci fails MaxLength, while null passes.
        /// </summary>
        [MaxLength(36)]
        public string CodigoFci { get; set; }
        public double? PrcImportacaoCi { get; set; }
        public char? OrigemVeiculo { get; set; }
        public double? PctImpostoImportacao { get; set; }
        public double? AliqMajoracaoCofins { get; set; }
        [MaxLength(50)]
        public string VeiObs { get; set; }
        public DateTime? DtaEntradaEstoque { get; set; }
        public char? ComAvalias { get; set; }
        /// <summary>
        /// DesAvalias and DespachanteComentario both allow up to 400 characters, so both checks
        /// need validateAllProperties.
        /// </summary>
        [MaxLength(400)]
        public string DesAvalias { get; set; }
        public int? UsuRespComunicado { get; set; }
        public DateTime? DtaComunicado { get; set; }
        public int? UsuRespTransferencia { get; set; }
        public DateTime? DtaTransferencia { get; set; }
        public int? CfopVendaDireta { get; set; }
        public int? Cest { get; set; }
        public int? CodigoExtarifario { get; set; }
        public int? TipoReserva { get; set; }
        [MaxLength(2)]
        public string SituacaoDesbloqueio { get; set; }
        [MaxLength(100)]
        public string MotivoBloqueio { get; set; }
        public decimal? PrecoTemp { get; set; }
        /// <summary>
        /// Both GTIN codes are strings of up to 15 characters, so any leading zeros are kept as
        /// typed.
        /// </summary>
        [MaxLength(15)]
        public string CodEanGtin { get; set; }
        [MaxLength(15)]
        public string CodEanTribGtin { get; set; }
        public int? IdVersao { get; set; }
        public char? EnviadoDatalake { get; set; }
        public DateTime? DtaEnviadoDatalake { get; set; }
        public int? CodSegmentoNcm { get; set; }
        [MaxLength(10)]
        public string CodFipe { get; set; }
        public DateTime? DtaCancNotaVendaDireta { get; set; }
        public int? RevendaTransfSelrozo { get; set; }
        [MaxLength(10)]
        public string CorInterna { get; set; }
        /// <summary>
        /// FotoExtra1, FotoExtra2 and FotoChassi follow the same uncapped, optional byte-array rule
        /// as the earlier photos.
        /// </summary>
        [MaxLength]
        public byte[] FotoExtra1 { get; set; }
        [MaxLength]
        public byte[] FotoExtra2 { get; set; }
        [MaxLength]
        public byte[] FotoChassi { get; set; }
        public char? DespachanteRestricao { get; set; }
        [MaxLength(400)]
        public string DespachanteComentario { get; set; }
        public int? MOrdem { get; set; }
        public double? PerComissaoConcessionaria { get; set; }
        public char? DisponivelEcommerce { get; set; }
        public decimal? PrecoEcommerce { get; set; }
        /// <summary>
        /// Required with a seven-character cap: null, empty and eight-character strings all fail
        /// ModeloServico.
        /// </summary>
        [Required]
        [MaxLength(7)]
        public string ModeloServico { get; set; }
        /// <summary>
        /// Range(0, 999) accepts 0 through 999 inclusive, while 1000 or -1 fails with the attached
        /// message. CotaAtribuicao below uses the same bounds.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Familia { get; set; }
        [Required]
        [MaxLength(10)]
        public string Formula { get; set; }
        [Required]
        [MaxLength(100)]
        public string DesModelo { get; set; }
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int CotaAtribuicao { get; set; }
        /// <summary>
        /// A plain double with no Range, so an unset PercentualLucro is 0.0 and passes Required,
        /// and negative values are accepted.
        /// </summary>
        [Required]
        public double PercentualLucro { get; set; }
        /// <summary>
        /// These prices and costs are double?, while Val-prefixed amounts such as ValWeb are
        /// decimal?. Arithmetic across the two needs an explicit conversion.
        /// </summary>
        public double? PrecoPublico { get; set; }
        public double? PrecoReposicao { get; set; }
        public double? ValSeguro { get; set; }
        public double? Custo { get; set; }
        public double? FreteVenda { get; set; }
        public double? PrecoIndexado { get; set; }
        public int? ModeloSiga { get; set; }
        public double? ValorRevisao { get; set; }
        public decimal? ValWeb { get; set; }
        public char? OcultarRegistro { get; set; }
        public double? DescontoMaximo { get; set; }
        [MaxLength(10)]
        public string Subsidio { get; set; }
        public int? PrazoGarantia { get; set; }
        public int? ModeloWebmotors { get; set; }
        [MaxLength(10)]
        public string Molicar { get; set; }
        public int? VersaoWebmotors { get; set; }
        public int? TipoRenavam { get; set; }
        public int? EspecieRenavam { get; set; }
        public int? ModeloRenavam { get; set; }
        /// <summary>
        /// At most 11 characters. Because Renavam is a string, leading zeros survive, which a
        /// numeric type would drop.
        /// </summary>
        [MaxLength(11)]
        public string Renavam { get; set; }
        [MaxLength(10)]
        public string DescricaoPadrao { get; set; }
        [MaxLength(30)]
        public string CodigoEngenhariaH3s { get; set; }
        public int? CodigoEstoqueveicMmc { get; set; }
        [MaxLength(30)]
        public string IdVersaoH3s { get; set; }
        public decimal? ValPinturaM { get; set; }
        public decimal? ValPinturaP { get; set; }
        public decimal? ValPinturaE { get; set; }
        public int? EspecieRenavamImport { get; set; }
        public int? TipoRenavamImport { get; set; }
        public int? ModeloRenavamImport { get; set; }
        public char? GeraDetalheNfe { get; set; }
        public int? MarcaVeiculo { get; set; }
        public int? ModeloVeiculo { get; set; }
        public int? VersaoVeiculo { get; set; }
        public decimal? ValPrevistoManutencao { get; set; }
        public int? ModeloFvaVw { get; set; }
        public char? Inativo { get; set; }
        public int? Lotacao { get; set; }
        [MaxLength(20)]
        public string CodigoGsa { get; set; }
        public double? PrecoDeficiente { get; set; }
        public int? PesoLiquido { get; set; }
        public int? PesoBruto { get; set; }
        /// <summary>
        /// Cmkg, DistEixo and Cm3 are strings capped at 9, 4 and 4 characters, so they must be
        /// parsed before any numeric comparison.
        /// </summary>
        [MaxLength(9)]
        public string Cmkg { get; set; }
        [MaxLength(4)]
        public string DistEixo { get; set; }
        public char? CondVin { get; set; }
        [MaxLength(4)]
        public string Cm3 { get; set; }
        [MaxLength(15)]
        public string ModeloMontadora { get; set; }
        [MaxLength(10)]
        public string CodigoFiname { get; set; }
        [MaxLength(15)]
        public string VersaoMontadora { get; set; }
        public double? PerPrecoMinimo { get; set; }
        public DateTime? DtaVigenciaPrecos { get; set; }
        [MaxLength(150)]
        public string ModeloRennotia { get; set; }
        [MaxLength(30)]
        public string CodigoModeloMyhonda { get; set; }
        [MaxLength(30)]
        public string CodigoVersaoMyhonda { get; set; }
        public int? IdIcarros { get; set; }
        [MaxLength(20)]
        public string IdProdutoLanreria { get; set; }
        [MaxLength(3)]
        public string ModeloSemiClaro { get; set; }
        public long? IdTipoVeiculoDraroro { get; set; }
        [MaxLength(3)]
        public string CodModeloDrabetix { get; set; }
        [MaxLength(2)]
        public string CodMotor { get; set; }
        [MaxLength(40)]
        public string DesMotor { get; set; }
        public int? Combustivel { get; set; }
        [MaxLength(21)]
        public string ModeloKatashiki { get; set; }
        [MaxLength(20)]
        public string ModeloSufixo { get; set; }
        [MaxLength(2)]
        public string SerieCode { get; set; }
        [MaxLength(255)]
        public string SerieName { get; set; }
        /// <summary>
        /// LineCode is numeric while SerieCode is a two-character string, so the two codes cannot
        /// be compared directly.
        /// </summary>
        public long? LineCode { get; set; }
        [MaxLength(40)]
        public string LineName { get; set; }
        [MaxLength(20)]
        public string LegacyCommercialSuffix { get; set; }
        [MaxLength(40)]
        public string Alias { get; set; }
        public int? BuildYear { get; set; }
        public int? ModelYear { get; set; }
        [MaxLength(3)]
        public string VehicleType { get; set; }
        public int? DoorsNumber { get; set; }
        public int? Cylinders { get; set; }
        public int? PassengersNumber { get; set; }
        /// <summary>
        /// A long holds any 14-digit number, but as a number CnpjBilling keeps no leading zeros, so
        /// formatting back to a fixed width needs padding.
        /// </summary>
        public long? CnpjBilling { get; set; }
        public double? IpiRate { get; set; }
        public long? Power { get; set; }
        public long? EngineDisplacement { get; set; }
        public int? Origin { get; set; }
        public int? FirstReviewTerm { get; set; }
        public int? Firstreviewkm { get; set; }
        [MaxLength(40)]
        public string ModeloSelrozo { get; set; }
        public char? InativoVendasSelrozo { get; set; }
        public int? Checklistid { get; set; }
        /// <summary>
        /// Like every optional string here, a null ModeloPsa passes and only the 30-character cap
        /// is checked.
        /// </summary>
        [MaxLength(30)]
        public string ModeloPsa { get; set; }
    }
}
