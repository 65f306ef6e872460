/*
 * Request with the Empresa, Revenda and Romaneios fields of ObterDadosRomaneiosRequestModel and
 * the same Range limits. It adds ClienteEmissaoNf, NroOs and ContatoRefOs.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.NfRemessaCampo
{
    public class ValidarRequestModel
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required]
        [Range(1, 99, ErrorMessage = "O valor deve estar entre 1 e 99.")]
        public int Revenda { get; set; }
        [Required]
        public long[] Romaneios { get; set; }
        /// <summary>
        /// These three fields share names and types with FinalizarRequestModel, which also adds the
        /// weights, Contato and CaixaUsuarioRevenda.
        /// </summary>
        [Required]
        public int ClienteEmissaoNf { get; set; }
        [Required]
        public int NroOs { get; set; }
        [Required]
        public long ContatoRefOs { get; set; }
    }
}
