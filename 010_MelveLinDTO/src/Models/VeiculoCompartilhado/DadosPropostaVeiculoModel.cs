/*
 * Identifies a proposal by revenda and proposta only, with no empresa.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class DadosPropostaVeiculoModel
    {
        public int Revenda { get; set; }
        public int Proposta { get; set; }
    }
}
