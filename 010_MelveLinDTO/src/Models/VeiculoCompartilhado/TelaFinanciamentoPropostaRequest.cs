/*
 * Request keyed by empresa and revenda, with an optional Proposta and Negociao, for deciding on
 * the financing screen.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class TelaFinanciamentoPropostaRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public int? Proposta { get; set; }
        public int? Negociao { get; set; }
    }
}
