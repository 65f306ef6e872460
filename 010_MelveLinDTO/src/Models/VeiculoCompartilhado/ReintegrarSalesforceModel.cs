/*
 * Adds a Proposta number to the Empresa, Revenda and Usuario inherited from
 * ObterInputVisiveisConsultaPropostaRequest, where those three are required.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ReintegrarSalesforceModel: ObterInputVisiveisConsultaPropostaRequest
    {
        public int Proposta { get; set; }
    }
}
