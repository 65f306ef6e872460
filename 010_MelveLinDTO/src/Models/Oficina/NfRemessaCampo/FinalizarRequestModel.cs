/*
 * Request body carrying Empresa, Revenda, the Romaneios array, weights, contacts and
 * CaixaUsuarioRevenda. DataAnnotations attributes mark the fields, and a validator such as ASP.NET
 * Core model validation checks them before the values are used.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.NfRemessaCampo
{
    public class FinalizarRequestModel
    {
        /// <summary>
        /// The range rejects 0 and anything above 999999; for example, 1000000 fails with the
        /// six-digit message.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        /// <summary>
        /// Accepts 1 through 99, so 0 or 100 fails with this message.
        /// </summary>
        [Required]
        [Range(1, 99, ErrorMessage = "O valor deve estar entre 1 e 99.")]
        public int Revenda { get; set; }
        [Required]
        public long[] Romaneios { get; set; }
        /// <summary>
        /// This is a plain int, but ObterDadosRomaneiosResponseModel returns ClienteEmissaoNf as
        /// int?, so a null from there must be resolved before this field is filled.
        /// </summary>
        [Required]
        public int ClienteEmissaoNf { get; set; }
        [Required]
        public int NroOs { get; set; }
        [Required]
        public long ContatoRefOs { get; set; }
        [Required]
        public decimal PesoBruto { get; set; }
        [Required]
        public decimal PesoLiquido { get; set; }
        [Required]
        public decimal PesoEmbalagens { get; set; }
        [Required]
        public int Contato { get; set; }
        [Required]
        public int CaixaUsuarioRevenda { get; set; }
    }
}
