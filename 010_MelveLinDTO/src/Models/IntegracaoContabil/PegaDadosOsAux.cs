/*
 * Carries NRO_OS, from 0 to 9999999, and Cliente, from 0 to 99999999, both required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.IntegracaoContabil
{
    public class PegaDadosOsAux
    {
        [Required]
        [Range(0000000, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NRO_OS { get; set; }
        [Required]
        [Range(00000000, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }
    }
}
