/*
 * Carries EnderecoMala together with the delivery and billing state codes.
 */
namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class BuscaEntregaModel
    {
        public int EnderecoMala { get; set; }
        public string UfEntrega { get; set; }
        public string UfCobranca { get; set; }
    }
}
