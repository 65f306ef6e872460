/*
 * Describes one Opcional of a Modelo within an Empresa: its int code, the OpcionalPub and
 * DesOpcional texts, and ValOpcional as a double.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class OpcionaisRequest
    {
        public string OpcionalPub { get; set; }
        public string DesOpcional { get; set; }
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public int Opcional { get; set; }
        public double ValOpcional { get; set; }
    }
}
