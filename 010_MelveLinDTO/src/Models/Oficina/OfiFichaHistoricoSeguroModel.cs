/*
 * Insurance history models form a chain: the full model extends the include model, which extends
 * OfiFichaSeguimentoBaseModel, and the delete model extends that base directly. The delete model
 * repeats the include model's TipoSeguro, Seguradora, DataInicial and DataTermino with identical
 * rules, so a value that validates on one validates on the other.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Adds a required description of up to 40 characters and an optional PermissaoManutencao flag
    /// to every include field.
    /// </summary>
    public class OfiFichaHistoricoSeguroModel : OfiFichaHistoricoSeguroIncluirModel
    {
        [Required]
        [MaxLength(40)]
        public string DescricaoTipoSeguro { get; set; }
        public char? PermissaoManutencao { get; set; }
    }

    public class OfiFichaHistoricoSeguroIncluirModel : OfiFichaSeguimentoBaseModel
    {
        /// <summary>
        /// The range 0 to 999999999 allows nine digits and fits in int. A negative or 10-digit
        /// value fails with the message shown.
        /// </summary>
        [Required]
        [Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
        public int TipoSeguro { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Seguradora { get; set; }

        public int? Corretora { get; set; }

        public decimal? ValorPremio { get; set; }

        [Required]
        public decimal ValorFranquia { get; set; }

        public decimal? ValorApolice { get; set; }

        public double? PercentualBonus { get; set; }

        [MaxLength(20)]
        public string? NumeroApolice { get; set; }

        public char? Endosso { get; set; }

        [MaxLength(17)]
        public string? ChassiEndosso { get; set; }

        public DateTime? DataEndosso { get; set; }

        /// <summary>
        /// Required is met by any DateTime, including default(DateTime), because a non-nullable
        /// DateTime is never null.
        /// </summary>
        [Required]
        public DateTime DataInicial { get; set; }

        [Required]
        public DateTime DataTermino { get; set; }

        public char? PossuiInteresseTroca { get; set; }

        public DateTime? DataVenda { get; set; }

        public int? CodigoMyLorneren { get; set; }
    }

    public class OfiFichaHistoricoSeguroExcluirModel : OfiFichaSeguimentoBaseModel
    {
        [Required]
        [Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
        public int TipoSeguro { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Seguradora { get; set; }

        [Required]
        public DateTime DataInicial { get; set; }

        [Required]
        public DateTime DataTermino { get; set; }
    }
}
