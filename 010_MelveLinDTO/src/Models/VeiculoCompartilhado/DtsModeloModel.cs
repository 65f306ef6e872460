/*
 * Describes one vehicle model record for validation. Eight members carry Required and the rest are
 * optional. Every string has a MaxLength bound, and numeric fields mix double, decimal, int and
 * long, some nullable and some not.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class DtsModeloModel
    {
        /// <summary>
        /// Required on a non-nullable int never fails, so a missing value arrives as 0 and passes;
        /// the same holds for Familia and CotaAtribuicao.
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }

        /// <summary>
        /// With Required plus MaxLength(7), an empty string fails, an eight-character one fails,
        /// and seven characters pass.
        /// </summary>
        [Required]
        [MaxLength(7)]
        public string ModeloServico { get; set; }

        [Required]
        public int Familia { get; set; }

        [Required]
        [MaxLength(10)]
        public string Formula { get; set; }

        [Required]
        [MaxLength(100)]
        public string DesModelo { get; set; }

        [Required]
        public int CotaAtribuicao { get; set; }

        /// <summary>
        /// Non-nullable double under Required, so 0 is accepted; the nullable prices below use null
        /// for an absent value.
        /// </summary>
        [Required]
        public double PercentualLucro { get; set; }

        public double? PrecoPublico { get; set; }

        public double? PrecoReposicao { get; set; }

        public double? ValSeguro { get; set; }

        public double? Custo { get; set; }

        public double? FreteVenda { get; set; }

        /// <summary>
        /// Neither nullable nor Required, so it reads 0 when unset, while PrecoPublico beside it
        /// can be null.
        /// </summary>
        public double PrecoPublicoRevenda { get; set; }

        public double? PrecoIndexado { get; set; }

        public int? ModeloSiga { get; set; }

        /// <summary>
        /// The three resale paint values are non-nullable double, whereas ValPinturaM, ValPinturaP
        /// and ValPinturaE further down are decimal?. Moving values between them needs an explicit
        /// cast and a null check.
        /// </summary>
        public double ValPinturaMRevenda { get; set; }

        public double ValPinturaPRevenda { get; set; }

        public double ValPinturaERevenda { get; set; }

        public double? ValorRevisao { get; set; }

        public decimal? ValWeb { get; set; }

        public int? CategoriaVeiculo { get; set; }

        public int? TributaVeiculo { get; set; }

        public int? TributaOpcionais { get; set; }

        public int? TributaFrete { get; set; }

        public int? TributaSeguro { get; set; }

        /// <summary>
        /// A char? flag where null means no value was given, which differs from '\0'; Inativo,
        /// GeraDetalheNfe and the other char? flags follow the same rule.
        /// </summary>
        public char? OcultarRegistro { get; set; }

        public double? DescontoMaximo { get; set; }

        [MaxLength(10)]
        public string Subsidio { get; set; }

        public int? PrazoGarantia { get; set; }

        public int? ModeloWebmotors { get; set; }

        [MaxLength(10)]
        public string Molicar { get; set; }

        /// <summary>
        /// Stored as long?, so any leading zeros in a source value are not kept.
        /// </summary>
        public long? PosicaoFiscal { get; set; }

        public int? VersaoWebmotors { get; set; }

        public int? TipoRenavam { get; set; }

        public int? EspecieRenavam { get; set; }

        public int? ModeloRenavam { get; set; }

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

        public decimal? PrecoMinimoComercializacao { get; set; }

        [MaxLength(20)]
        public string CodigoGsa { get; set; }

        public double? PrecoDeficiente { get; set; }

        public int? PesoLiquido { get; set; }

        public int? PesoBruto { get; set; }

        /// <summary>
        /// Cmkg, DistEixo and Cm3 are text with small limits, here 9 characters, while Power and
        /// EngineDisplacement below are long?.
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

        /// <summary>
        /// Written as System.DateTime because this file imports only the DataAnnotations namespace.
        /// </summary>
        public System.DateTime? DtaVigenciaPrecos { get; set; }

        [MaxLength(150)]
        public string ModeloRennotia { get; set; }

        [MaxLength(30)]
        public string CodigoModeloMyhonda { get; set; }

        [MaxLength(30)]
        public string CodigoVersaoMyhonda { get; set; }

        public int? IdIcarros { get; set; }

        [MaxLength(20)]
        public string IdProdutoLanreria { get; set; }

        /// <summary>
        /// Holds up to 3 characters, the same limit as CodModeloDrabetix and VehicleType.
        /// </summary>
        [MaxLength(3)]
        public string ModeloSemiClaro { get; set; }

        public long? IdTipoVeiculoDraroro { get; set; }

        [MaxLength(10)]
        public string CodFipe { get; set; }

        [MaxLength(3)]
        public string CodModeloDrabetix { get; set; }

        /// <summary>
        /// Two characters at most; a three-character motor code fails MaxLength.
        /// </summary>
        [MaxLength(2)]
        public string CodMotor { get; set; }

        [MaxLength(40)]
        public string DesMotor { get; set; }

        public int? Combustivel { get; set; }

        /// <summary>
        /// Allows 21 characters, one more than ModeloSufixo below.
        /// </summary>
        [MaxLength(21)]
        public string ModeloKatashiki { get; set; }

        [MaxLength(20)]
        public string ModeloSufixo { get; set; }

        [MaxLength(2)]
        public string SerieCode { get; set; }

        [MaxLength(255)]
        public string SerieName { get; set; }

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
        /// As a long, leading zeros are dropped: 0012 reads back as 12.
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
    }
}
