/*
 * Extends IdentificadorBaseAtendimentoModel with a basket id and a contact, an optional request
 * number and entry number, and a flag for an approved different customer.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Topmotive
{
    public class AtendimentoCestaRequest : IdentificadorBaseAtendimentoModel
    {
        [Required]
        public long IdCesta { get; set; }

        [Required]
        public long Contato { get; set; }

        public int? NroSolicitacao { get; set; }

        public bool ClienteDiferenteAprovado { get; set; }

        public int? NroLancamentoSol { get; set; }
    }
}
