/*
 * Returns the presence indicator and the final-consumer flag, both nullable.
 */
namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class RetornaIndicadorEConsumidorModel
    {
        public int? IndicadorPresenca { get; set; }
        public char? ConsumidorFinal { get; set; }
    }
}
