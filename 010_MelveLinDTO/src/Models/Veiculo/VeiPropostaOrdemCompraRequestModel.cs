/*
 * Extends the direct-sale proposal key with an optional purchase-order item code and the client's
 * purchase-order text.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPropostaOrdemCompraRequestModel : RegistrosVeiPropostaVendaDiretaRequestModel
    {
        public int? CodItemPedidoCompra { get; set; }
        public string OrdemCompraCliente { get; set; }
    }
}
