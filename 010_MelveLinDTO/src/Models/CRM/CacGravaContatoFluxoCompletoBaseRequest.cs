/*
 * Holds the identifiers and two optional text answers shared by contact-recording requests; model
 * validation flags the five identifiers marked Required, while both strings may stay null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class CacGravaContatoFluxoCompletoBaseRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        [Required]
        public long Cliente { get; set; }
        [Required]
        public int UsuarioVendedorEscolhido { get; set; }

        public string? PerguntaClienteEstaLoja { get; set; }

        public string? PerguntaRegistroRetornoCliente { get; set; }
    }
}
