/*
 * Carries a vehicle's full record as one flat object: identifiers, dates, amounts, codes, invoice
 * references, photos and flags. Its only rules are DataAnnotations attributes, which apply when a
 * validator or ASP.NET Core model validation runs. Required plus Range caps integer codes by digit
 * count, MaxLength caps strings and byte arrays, and every nullable property is optional. No
 * member computes or links values; IndTot alone has a default.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class DadosVeiculoNegociacaoModel
    {
        /// <summary>
        /// Range(0, 999999) accepts 0 through 999999, the six-digit ceiling its message names;
        /// 1000000 or any negative value fails with that message.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only strings by default, and MaxLength(20)
        /// then caps the length, so a 21-character value fails.
        /// </summary>
        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }

        [Required]
        [MaxLength(10)]
        public string Cor { get; set; }

        /// <summary>
        /// MaxLength(17) is only an upper bound, so a 10-character Chassi passes; no attribute
        /// enforces an exact length or character set.
        /// </summary>
        [Required]
        [MaxLength(17)]
        public string Chassi { get; set; }

        /// <summary>
        /// The four Tributa* codes share the 0..99999 bound: 99999 passes and 100000 fails.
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

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Departamento { get; set; }

        /// <summary>
        /// RevendaOrigem allows at most two digits, 0..99, a tighter bound than Empresa's six.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int RevendaOrigem { get; set; }

        [Required]
        [MaxLength(10)]
        public string Formula { get; set; }

        /// <summary>
        /// Nullable properties without attributes are optional: null passes validation.
        /// </summary>
        public int? ClienteReserva { get; set; }
        public int? Pedido { get; set; }

        /// <summary>
        /// Situacao and SituacaoAuxiliar both allow at most 2 characters.
        /// </summary>
        [Required]
        [MaxLength(2)]
        public string Situacao { get; set; }

        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }

        /// <summary>
        /// Required only tests for null, which a char or DateTime never is, so no attribute here
        /// restricts which character or date is accepted.
        /// </summary>
        [Required]
        public char TipoComercializacao { get; set; }

        /// <summary>
        /// DesVeiculo is required and may hold up to 900 characters, the largest string bound in
        /// the class.
        /// </summary>
        [Required]
        [MaxLength(900)]
        public string DesVeiculo { get; set; }

        [Required]
        public char NovoUsado { get; set; }

        [Required]
        public DateTime DtaEntrada { get; set; }

        [Required]
        public DateTime DtaFatFabrica { get; set; }

        [Required]
        public DateTime DtaInicioCorrecao { get; set; }

        /// <summary>
        /// decimal keeps base-10 amounts exact (0.1 + 0.2 is exactly 0.3), whereas the double
        /// fields in this class, such as AliquotaIpi and FpJuros1..5, are binary floating point.
        /// </summary>
        [Required]
        public decimal ValCompra { get; set; }

        [Required]
        public decimal ValCustoContabil { get; set; }

        /// <summary>
        /// AliquotaIpi has no Range attribute, so negative values pass validation too.
        /// </summary>
        [Required]
        public double AliquotaIpi { get; set; }

        [Required]
        public char Reservado { get; set; }

        [Required]
        public char TipoVeiculo { get; set; }

        public DateTime? DtaVenda { get; set; }
        public DateTime? DtaFimCorrecao { get; set; }
        public DateTime? DtaCompraFabrica { get; set; }
        public decimal? PrecoConcessionaria { get; set; }
        public int? NotificacaoCredito { get; set; }
        public DateTime? DtaNotificacaoCredito { get; set; }
        public decimal? ValComissaoConcessionaria { get; set; }
        public decimal? ValComissaoVendedor { get; set; }

        /// <summary>
        /// MaxLength(-1) is the attribute's setting for no specific limit, so every byte[] in this
        /// class passes validation at any size.
        /// </summary>
        [MaxLength(-1)]
        public byte[] FotoFrente { get; set; }

        [MaxLength(-1)]
        public byte[] FotoTraseira { get; set; }

        [MaxLength(-1)]
        public byte[] FotoLateral { get; set; }

        [MaxLength(-1)]
        public byte[] FotoInterna { get; set; }

        public DateTime? DtaRecompra { get; set; }
        public decimal? PlanoCapitalizacao { get; set; }
        public long? PosicaoFiscal { get; set; }
        public DateTime? DtaReserva { get; set; }
        public int? EmpresaVendedorReserva { get; set; }
        public int? RevendaVendedorReserva { get; set; }
        public int? VendedorReserva { get; set; }
        public DateTime? DtaFimReserva { get; set; }

        [MaxLength(40)]
        public string ObservacaoReserva { get; set; }

        public int? EmpresaVendedorVeiculo { get; set; }
        public int? RevendaVendedorVeiculo { get; set; }
        public int? VendedorVeiculo { get; set; }
        public int? EmpresaVendedorVd { get; set; }
        public int? RevendaVendedorVd { get; set; }
        public int? VendedorVd { get; set; }
        /// <summary>
        /// The Nffrete invoice reference spans six fields (Empresa, Revenda, Numero, Serie,
        /// TipoTransacao, Contador); the Nfsaida and Nfentrada groups repeat this shape, and the
        /// VendaDireta group keeps only the last four.
        /// </summary>
        public int? EmpresaNffrete { get; set; }
        public int? RevendaNffrete { get; set; }
        public long? NumeroNotaFiscalNffrete { get; set; }

        /// <summary>
        /// In every invoice group Serie is capped at 5 characters and TipoTransacao at 3.
        /// </summary>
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
        /// CategoriaVeiculo is a required field amid the optional block, limited to 0..999.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int CategoriaVeiculo { get; set; }
        public decimal? ValHoldback { get; set; }
        public decimal? ValBonus { get; set; }
        public decimal? ValFloorPlan { get; set; }
        public decimal? ValContribuicao { get; set; }

        [MaxLength(3)]
        public string FormaAquisicao { get; set; }

        [MaxLength(-1)]
        public byte[] FotoDocumento { get; set; }

        /// <summary>
        /// One nullable char flag per photo with a matching suffix (Frente, Traseira, Lateral,
        /// Interna, Documento); FotoExtra1, FotoExtra2 and FotoChassi have no such flag.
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
        /// Five numbered FpJuros/FpDias pairs, a double? with an int? each; every value is
        /// validated on its own, and nothing ties the two halves of a pair together.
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

        [MaxLength(-1)]
        public byte[] FotoExtra1 { get; set; }

        [MaxLength(-1)]
        public byte[] FotoExtra2 { get; set; }

        [MaxLength(-1)]
        public byte[] FotoChassi { get; set; }

        public char? DespachanteRestricao { get; set; }

        [MaxLength(400)]
        public string DespachanteComentario { get; set; }

        public int? MOrdem { get; set; }

        /// <summary>
        /// AnoModelo and AnoFabricacao are each limited to 0..9999 separately; no attribute
        /// compares them, so AnoModelo 2020 with AnoFabricacao 2024 passes.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoModelo { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoFabricacao { get; set; }
        public double? PerComissaoConcessionaria { get; set; }

        [MaxLength(10)]
        public string Pacote { get; set; }

        [MaxLength(30)]
        public string CodBarra { get; set; }

        [MaxLength(30)]
        public string CodBarraTrib { get; set; }

        /// <summary>
        /// Placa caps at 7 characters and UfEmplacamento at 2; neither has a format pattern.
        /// </summary>
        [MaxLength(7)]
        public string Placa { get; set; }
        public long? IdTransferencia { get; set; }

        [MaxLength(2)]
        public string UfEmplacamento { get; set; }
        public double? ValDocumentacao { get; set; }
        public char? DisponivelEcommerce { get; set; }
        public decimal? PrecoEcommerce { get; set; }

        [MaxLength(50)]
        public string NfeChaveAcessoVendaDireta { get; set; }

        [MaxLength(3)]
        public string CodModeloNfVendaDireta { get; set; }
        public decimal? ValMulta { get; set; }
        public decimal? ValIof { get; set; }
        public decimal? ValMora { get; set; }
        public char? Edicao { get; set; }
        public int? Portas { get; set; }

        /// <summary>
        /// DesCor is required and capped at 40 characters, while the required Cor above allows only
        /// 10.
        /// </summary>
        [Required]
        [MaxLength(40)]
        public string DesCor { get; set; }
        /// <summary>
        /// IndTot is the only property with an initializer: a new instance starts at 1 and keeps it
        /// unless the property is assigned.
        /// </summary>
        public int IndTot { get; set; } = 1;
    }
}
