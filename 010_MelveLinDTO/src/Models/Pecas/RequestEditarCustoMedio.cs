/*
 * Request to edit an item's average cost; the item and the cost arrive as unvalidated strings,
 * unlike the numeric types elsewhere.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class RequestEditarCustoMedio
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string ItemEstoque { get; set; }
        public string CustoMedio { get; set; }
    }
}
