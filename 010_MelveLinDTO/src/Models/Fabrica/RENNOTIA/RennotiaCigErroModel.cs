/*
 * Describes one certificate error entry: Empresa, Veiculo and NumeroCig locate the certificate,
 * Sequencial (0–999) numbers the entry, and DesErro holds up to 298 characters of optional text.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaCigErroModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int NumeroCig { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Sequencial { get; set; }

        [MaxLength(298)]
        public string? DesErro { get; set; }

    }
}
