/*
 * Adds a one-character Operacao to the Empresa, Revenda and Proposta keys inherited from
 * WherePadraoPropostaModel.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class SalesPedidoRequest: WherePadraoPropostaModel
    {
        public char Operacao { get; set; }
    }
}
