/*
 * Declares a purchase-order simulation model type with no members.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SimulacaoOrdemCompraModel
    {
    }
}
