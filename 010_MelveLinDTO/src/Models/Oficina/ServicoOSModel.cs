/*
 * Identifies one service entry by its service order number and launch number.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ServicoOSModel
    {
        public int NroOS { get; set; }
        public int NroLancamento { get; set; }
    }
}
