/*
 * Holds a single switch that turns the stock filter on; left unset, it is false.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class InputVisiveisItensNaoContadosResult
    {
        public bool AtivarFiltroEstoque { get; set; }
    }
}
