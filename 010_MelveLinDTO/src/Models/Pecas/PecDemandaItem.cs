/*
 * Wraps a single ItemEstoque number as a standalone model.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecDemandaItem
    {
        public int ItemEstoque { get; set; }
    }
}
