/*
 * Declares the four key columns of CAC_PROVIDENCIA with column mappings and DataAnnotations
 * limits, so a validator can reject out-of-range keys before they are used.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Range checks bound the digit count: Revenda 100 fails with the 2-digit message, and Contato
    /// 9999999999 passes. Required adds nothing on these non-nullable numbers, since a missing
    /// value arrives as 0, which is in range.
    /// </summary>
    public class CacProvidenciaBaseModel
    {
        /// <summary>
        /// CAC_PROVIDENCIA.EMPRESA
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /// <summary>
        /// CAC_PROVIDENCIA.REVENDA
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /// <summary>
        /// CAC_PROVIDENCIA.CONTATO
        /// </summary>
        [Required]
        [Range(0d, 9999999999d, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }
        /// <summary>
        /// CAC_PROVIDENCIA.PROVIDENCIA
        /// </summary>
        [Required]
        [Range(0d, 9999999999d, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("PROVIDENCIA")]
        public long Providencia { get; set; }
    }
}
