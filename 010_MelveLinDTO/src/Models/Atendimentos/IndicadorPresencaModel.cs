/*
 * Gathers the client, FormaContato, Categoria, ConsumidorFinal and UfEntrega with an
 * IndicadorPresenca that stays null until set.
 */
namespace MelveLin.DTO.Models.Atendimentos
{
    public class IndicadorPresencaModel
    {
        public int Cliente { get; set; }
        public int FormaContato { get; set; }
        public int? IndicadorPresenca { get; set; }
        public int Categoria { get; set; }
        public char? ConsumidorFinal { get; set; }
        public string UfEntrega { get; set; }
    }
}
