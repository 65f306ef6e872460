/*
 * Holds ABC and XYZ class letters, accounting quantity and stock value of a revenda item.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiItemRevenda
    {
        public char ClassAbc { get; set; }
        public char ClassXyz { get; set; }
        public double QtdContabil { get; set; }
        public double ValEstoque { get; set; }
    }
}
