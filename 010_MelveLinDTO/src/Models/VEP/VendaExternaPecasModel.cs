/*
 * Extends IdentificadorBaseAtendimentoModel with a required client code and an optional contact
 * id, and serves as the base for FormaContatoRequest and NegociacaoClienteRequest.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP
{
    public class VendaExternaPecasModel : IdentificadorBaseAtendimentoModel
    {
        [Required]
        public int Cliente { get; set; }
        public long? Contato { get; set; }
    }
}
