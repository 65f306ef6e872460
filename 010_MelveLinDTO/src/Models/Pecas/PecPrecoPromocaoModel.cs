/*
 * Holds a promotion number, its price and its valid departments as one string.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecPrecoPromocaoModel
    {
        public int Promocao { get; set; }

        public string DepartamentosPromocaoValida { get; set; }

        public double PrecoPromocao { get; set; }
    }
}
