/*
 * Holds a used-vehicle evaluation. The price quotes arrive as doubles in the nested
 * CotacaoRequest, while the evaluation's own amounts and grade are strings, so any numeric parsing
 * of those happens in whatever code reads them.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class AvaliacaoSeminovoRequest
    {
        public long CodigoAvaliacaoSeminovo { get; set; }
        public CotacaoRequest Cotacao { get; set; }
        public long Quilometragem { get; set; }
        public string? Observacao { get; set; }
        public string? ValorGastos { get; set; }
        public string ValorAvaliacao { get; set; }
        public string ValorMercado { get; set; }
        public string NotaVeiculo { get; set; }
        public List<ComponentesVeiculoRequest> ComponentesVeiculo { get; set; }
        public List<string> ItensChecklist { get; set; }
    }
}
