/*
 * Service color entry checked by data annotations: Id up to six digits, a required description of
 * at most 100 characters, and three color components each limited to 0 through 9999.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbCoresServicoModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Id { get; set; }

        [Required]
        [MaxLength(100)]
        public string Descricao { get; set; }

        /// <summary>
        /// For example, 9999 passes and 10000 fails with the four-digit message.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int Red { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int Blue { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int Green { get; set; }
    }
}
