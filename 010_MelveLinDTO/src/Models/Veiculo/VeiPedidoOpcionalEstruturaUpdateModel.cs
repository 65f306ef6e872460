/*
 * Pairs new VeiPedidoOpcionalModel values with the four-part key of the record to replace.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPedidoOpcionalEstruturaUpdateModel
    {
        public VeiPedidoOpcionalModel NovosDadosRegistro { get; set; }
        public VeiPedidoOpcionalBaseModel IdentificadorRegistro { get; set; }
    }
}
