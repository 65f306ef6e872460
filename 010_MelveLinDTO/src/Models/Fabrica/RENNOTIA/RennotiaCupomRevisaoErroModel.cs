/*
 * Splits a service-order error row in two. A base holds Empresa (0–999999), Revenda (0–99), NroOs
 * (0–9999999) and Sequencial (0–999), and a derived model adds optional DesErro text of up to 100
 * characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaCupomRevisaoErroBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 dígitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 dígitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 dígitos")]
        public int NroOs { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 dígitos")]
        public int Sequencial { get; set; }
    }
    public class RennotiaCupomRevisaoErroModel : RennotiaCupomRevisaoErroBaseModel
    {
        [MaxLength(100)]
        public string? DesErro { get; set; }

    }
}
