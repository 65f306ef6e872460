/*
 * Holds one warehouse row: its numeric code, its name and the part quantity held there.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecaPorArmazemModel
    {
        public int CodigoArmazem { get; set; }

        public string Nome { get; set; }

        public double Quantidade { get; set; }
    }
}
