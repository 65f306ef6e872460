/*
 * Returns an Opcional tied to a Bonus with DesOpcional, Modelo and OpcionalPub; Opcional is a
 * string here but an int in VeiPedidoOpcionalBaseModel.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiResultInsereOpcionaisModel
    {
        public string Opcional { get; set; }
        public string Bonus { get; set; }
        public string DesOpcional { get; set; }
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public string OpcionalPub { get; set; }
    }
}
