/*
 * A simple part record with string values except QtdDisponivel, a double that allows fractional
 * quantities. The unit price stays text.
 */
namespace MelveLin.DTO.Responses.Mobile
{
    public class PecaSimplesResponse
    {
        public string CodigoPeca { get; set; }
        public string CodigoPecaPublico { get; set; }
        public string Descricao { get; set; }
        public string ValorUnitario { get; set; }
        public double QtdDisponivel { get; set; }
        public string Substituido { get; set; }
        public string SituacaoItem { get; set; }
        public string Observacao { get; set; }
    }
}
