/*
 * Update envelope that pairs the new order data with the base model identifying the existing row.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPedidoEstruturaUpdateModel
    {
        public VeiDadosPedidoModel NovosDadosRegistro { get; set; }
        public VeiDadosPedidoBaseModel IdentificadorRegistro { get; set; }
    }
}
