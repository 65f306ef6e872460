/*
 * Bundles a PropostaFIModel with a ContaRetornoFIModel into one body; either reference may be
 * null.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class PostContaRetornoFIModel
    {
        public PropostaFIModel Proposta { get; set; }

        public ContaRetornoFIModel Conta { get; set; }
    }
}
