namespace MelveLin.DTO.Models.DataBase
{
    public class VeiPedidoOpcionalUpdateModel
    {
    }
}
