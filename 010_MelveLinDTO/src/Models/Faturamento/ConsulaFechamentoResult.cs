/*
 * Bundles a closing query's product list and closing info with an IPI field label and two flags:
 * total button enabled and entry-note error.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ConsulaFechamentoResult
    {
        public List<DadoProdutoModel> ListaProdutos { get; set; }
        public bool BtnTotalizaEnabled { get; set; }
        public bool NotaEntradaErro { get; set; }
        public string LabelCampoValorIpi { get; set; }
        public ConsultaFechamentoModel InfoFechamento { get; set; }
    }
}
