/*
 * Pairs a presence indicator with a final-consumer flag, both non-nullable values.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class DadosIndicadorPresencaConsumidorFinalModel
    {
        public int IndicadorPresenca { get; set; }
        public bool ConsumidorFinal { get; set; }
    }
}
