/*
 * Request with Empresa, Revenda and the Romaneios array, checked by DataAnnotations. Empresa must
 * lie in 1 to 999999 and Revenda in 1 to 99.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.NfRemessaCampo
{
    public class ObterDadosRomaneiosRequestModel
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required]
        [Range(1, 99, ErrorMessage = "O valor deve estar entre 1 e 99.")]
        public int Revenda { get; set; }
        /// <summary>
        /// Holds romaneio numbers as long, like the Romaneios field in the other requests here.
        /// </summary>
        [Required]
        public long[] Romaneios { get; set; }
    }
}
