/*
 * Bundles a PropostaFIModel with a DetalhesRetornoFIModel, using the same Proposta shape as
 * PostContaRetornoFIModel but a different second part.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class PostRetornoFIModel
    {
        public PropostaFIModel Proposta { get; set; }

        public DetalhesRetornoFIModel Retorno { get; set; }
    }
}
