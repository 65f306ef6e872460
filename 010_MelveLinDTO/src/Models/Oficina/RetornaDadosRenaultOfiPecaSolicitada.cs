/*
 * Two nullable values, so either can be absent independently.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class RetornaDadosRenaultOfiPecaSolicitada
    {
        public int? TipoPedidoRenault { get; set; }
        public char? SemEstoque { get; set; }
    }
}
