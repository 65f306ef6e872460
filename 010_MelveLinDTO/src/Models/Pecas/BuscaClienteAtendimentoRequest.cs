/*
 * Carries the inputs of a client lookup: Empresa and Revenda are marked Required, while Contato
 * and Dn may be left unset.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class BuscaClienteAtendimentoRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public long? Contato { get; set; }
        public string Dn { get; set; }
    }
}
