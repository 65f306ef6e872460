/*
 * Holds an integer indPres and a string cosFinal.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiRetornoPress
    {
        public int indPres { get; set; }
        public string cosFinal { get; set; }
    }
}
