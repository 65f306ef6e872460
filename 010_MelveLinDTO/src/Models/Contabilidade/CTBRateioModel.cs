/*
 * Column-mapped rateio row with required Empresa, Revenda and Rateio, and an optional description.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Contabilidade
{
    public class CTBRateioModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("RATEIO")]
        public int Rateio { get; set; }

        [Column("DES_RATEIO")]
        public string? DesRateio { get; set; }

        /// <summary>
        /// The pattern accepts only S or N; a null value skips the check, because RegularExpression
        /// treats null as valid.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "Apenas S ou N são permitidos.")]
        [Column("UTILIZAR_REVENDA_RATEIO")]
        public char? UtilizarRevendaRateio { get; set; }
    }
}
