/*
 * Maps a three-column subsidy row: a required Empresa, a Subsidio code of at most ten characters
 * and a DesSubsidio description of at most forty.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Subsidio and DesSubsidio fail [Required] when null or empty, and fail MaxLength when too
    /// long, for example an eleven-character code.
    /// </summary>
    public class VeiSubsidioModel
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
        /// DES_SUBSIDIO
        /// </summary>
        [Required]
        [MaxLength(40)]
        [Column("DES_SUBSIDIO")]
        public string DesSubsidio { get; set; }
    }
}
