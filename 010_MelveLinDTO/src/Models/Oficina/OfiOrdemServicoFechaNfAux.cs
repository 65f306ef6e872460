/*
 * Declares validation input: Km limited to 0–99999999, a required RazaoSocial of at most 50
 * characters, where null or empty fails, and an optional Dn of at most 6.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoFechaNfAux
    {
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Km { get; set; }
        [Required]
        [MaxLength(50)]
        public string RazaoSocial { get; set; }
        [MaxLength(6)]
        public string Dn { get; set; }
    }
}
