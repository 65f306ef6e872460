/*
 * Pairs a VwbPedidoModel of new values with the VwbPedidoBaseModel key of the row to change.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbPedidoEstruturaUpdateModel
    {
        public VwbPedidoModel NovosDadosRegistro { get; set; }

        public VwbPedidoBaseModel IdentificadorRegistro { get; set; }
    }
}
