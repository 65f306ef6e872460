using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    /// <summary>
    /// Option selected for an appraisal. The Column attributes give the database column names, and
    /// they apply only where something reads the mapping attributes.
    /// </summary>
    public class VeiAvaliacaoOpcModel
    {
        /// <summary>
        /// Código da empresa da revenda.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Número da avaliação.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("AVALIACAO")]
        public int Avaliacao { get; set; }

        /// <summary>
        /// Código publico do opcional
        /// </summary>
        [Required]
        [MaxLength(20)]
        [Column("OPCIONAL_AVAL")]
        public string OpcionalAval { get; set; }
    }
}
