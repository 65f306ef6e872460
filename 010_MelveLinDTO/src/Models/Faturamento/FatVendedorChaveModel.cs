/*
 * Carries the Empresa, Revenda and Vendedor key, each mapped to its column and range-checked by
 * digit count; negative numbers fail every range.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatVendedorChaveModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// With Range(0, 9999999), 9999999 passes and 10000000 fails; an unset int is 0, which
        /// passes both attributes.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("VENDEDOR")]
        public int Vendedor { get; set; }
    }
}
