
/*
 * Returns a single BtnPedidoEnabled flag, which is false unless set.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class VerificaPedidoResult
    {
        public bool BtnPedidoEnabled { get; set; }
    }
}
