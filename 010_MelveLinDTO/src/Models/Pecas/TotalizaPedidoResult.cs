/*
 * Two nullable order totals: TotalItem as int and TotalQuantidades as long.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class TotalizaPedidoResult
    {
        public int? TotalItem { get; set; }

        public long? TotalQuantidades { get; set; }
    }
}
