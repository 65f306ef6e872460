using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.DTO.Models.DataBase
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under
    /// (Original*) from registroOriginal.
    /// </summary>
    public class VeiPedidoOpcionalUpdateModel : VeiPedidoOpcionalModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalPedido { get; set; }
        public string OriginalModelo { get; set; }
        public int OriginalOpcional { get; set; }

        public VeiPedidoOpcionalUpdateModel(VeiPedidoOpcionalModel registroBase, VeiPedidoOpcionalBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalPedido = registroOriginal.Pedido;
            OriginalModelo = registroOriginal.Modelo;
            OriginalOpcional = registroOriginal.Opcional;
            Empresa = registroBase.Empresa;
            Pedido = registroBase.Pedido;
            Modelo = registroBase.Modelo;
            Opcional = registroBase.Opcional;
        }
    }
}
