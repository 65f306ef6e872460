/*
 * Maps one period of a subsidy using the same Empresa and Subsidio columns as VeiSubsidioModel,
 * plus Periodo, Inicio and Final as ints and PerSubsidio as a decimal.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// All six members are [Required], but only Subsidio can fail that check because the others are
    /// non-nullable value types. Subsidio shares VeiSubsidioModel's ten-character limit, so a code
    /// valid there fits here.
    /// </summary>
    public class VeiSubsidioPeriodoModel
    {
        /// <summary>
        /// EMPRESA
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// SUBSIDIO
        /// </summary>
        [Required]
        [MaxLength(10)]
        [Column("SUBSIDIO")]
        public string Subsidio { get; set; }

        /// <summary>
        /// PERIODO
        /// </summary>
        [Required]
        [Column("PERIODO")]
        public int Periodo { get; set; }

        /// <summary>
        /// INICIO
        /// </summary>
        [Required]
        [Column("INICIO")]
        public int Inicio { get; set; }

        /// <summary>
        /// FINAL
        /// </summary>
        [Required]
        [Column("FINAL")]
        public int Final { get; set; }

        /// <summary>
        /// PER_SUBSIDIO
        /// </summary>
        [Required]
        [Column("PER_SUBSIDIO")]
        public decimal PerSubsidio { get; set; }
    }
}
