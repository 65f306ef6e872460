/*
 * Describes one record that combines many codes, flags and figures, checked by DataAnnotations
 * when a validator runs on it. The Range limits encode digit counts: 0 through 99999 allows five
 * digits, so 100000 fails, and negatives are rejected as well. Required strings refuse null, empty
 * and whitespace-only text, while Required on int, char and double cannot fail because those types
 * are never null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornoTributacaoModel
    {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodigoTributacao { get; set; }
        /// <summary>
        /// Required together with MaxLength(3) bounds TipoTransacao to one to three non-blank
        /// characters; a fourth character fails.
        /// </summary>
        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }
        [Required]
        [MaxLength(2)]
        public string Uf { get; set; }
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Categoria { get; set; }
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodigoTributacaoOri { get; set; }
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int CodFiscalOperacao { get; set; }
        /// <summary>
        /// These nullable one-character flags carry no validation, so null or any character is
        /// accepted.
        /// </summary>
        public char? UtilizaPecas { get; set; }
        public char? UtilizaVeiculos { get; set; }
        public char? UtilizaVeiculosNovos { get; set; }
        public char? UtilizaVeiculosUsados { get; set; }
        public char? UtilizaOficina { get; set; }
        public char? UtilizaDespesas { get; set; }
        public char? UtilizaDescLivre { get; set; }
        public double? PctMargemLucro { get; set; }
        /// <summary>
        /// Without Required, Situacao may be null or empty; MaxLength only limits it to two
        /// characters.
        /// </summary>
        [MaxLength(2)]
        public string Situacao { get; set; }
        [Required]
        public char OperacaoFiscal { get; set; }
        [Required]
        [MaxLength(40)]
        public string DesSituacao { get; set; }
        [Required]
        [MaxLength(80)]
        public string DesCodfiscalOperacao { get; set; }
        [Required]
        public double AliquotaIcms { get; set; }
        [Required]
        public double IcmsRetido { get; set; }
        [Required]
        public char IcmsRetidoSubst { get; set; }
        [Required]
        public char SomaIcmsRetido { get; set; }
        /// <summary>
        /// The char fields marked Required still accept the default null character, because the
        /// check tests only for a null reference.
        /// </summary>
        [Required]
        public char ArredondaIcms { get; set; }
        [Required]
        [MaxLength(2)]
        public string CodigoEcf { get; set; }
        [Required]
        public char PagaComissao { get; set; }
        [Required]
        public char EnviaGarantia { get; set; }
        [Required]
        [MaxLength(40)]
        public string DesTipoTransacao { get; set; }
        [Required]
        public char Tipo { get; set; }
        [Required]
        public char SubtipoTransacao { get; set; }
        public char? AtualizaDemanda { get; set; }
        [Required]
        public char Valorizacao { get; set; }
        public char? CalculaPisCofins { get; set; }
        [Required]
        [MaxLength(30)]
        public string DesCategoriaCliente { get; set; }
        public int? LinhaRMP { get; set; }
        public int? LinhaRMPVW { get; set; }
        public char? ConhecimentoFrete { get; set; }
        /// <summary>
        /// These optional figures mix decimal and double types, so any arithmetic between them
        /// needs an explicit conversion.
        /// </summary>
        public decimal? ObjetivoVendas { get; set; }
        public double? PerDesconto { get; set; }
        public char? IndicaContrato { get; set; }
        public decimal? VendasRealizadas { get; set; }
        public char? IndicaSeguradora { get; set; }
        public char? IssRetido { get; set; }
        [Required]
        [MaxLength(30)]
        public string Nome { get; set; }
        public char? Armazenagem { get; set; }
    }
}
