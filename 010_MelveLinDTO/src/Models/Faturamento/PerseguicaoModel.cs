/*
 * Quantidade is a double, while Percentual arrives as a string, not a number.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class PerseguicaoModel
    {
        public double Quantidade { get; set; }
        public string Perseguicao { get; set; }
        public string Percentual { get; set; }
    }
}
