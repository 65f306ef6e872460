/*
 * Pairs a long index with a confirmation message for an authorization request.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiPedidoAutorizacaoModel
    {
        public long Indice { get; set; }
        public string MensagemConfirmacao { get; set; }
    }
}
