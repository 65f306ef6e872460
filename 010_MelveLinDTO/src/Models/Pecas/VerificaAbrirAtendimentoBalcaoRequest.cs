/*
 * Requests a check on opening a counter attendance, with company, revenda, user and contact marked
 * Required and an optional Oficina flag and last menu called. InfoClienteContatoModel carries a
 * contact's client data under range and length checks.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class VerificaAbrirAtendimentoBalcaoRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        [Required]
        public long Contato { get; set; }
        public char? Oficina { get; set; }
        public int? UltimoMenuChamado { get; set; }
    }

    public class InfoClienteContatoModel
    {
        /// <summary>
        /// Range caps Contato at ten digits here and Cliente at eight below, and MaxLength limits
        /// UfEntrega to two characters.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }
        public long? PreVenda { get; set; }
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }
        [MaxLength(2)]
        public string UfEntrega { get; set; }
        public char? CalculaIcmretVendaDe { get; set; }
    }
}
