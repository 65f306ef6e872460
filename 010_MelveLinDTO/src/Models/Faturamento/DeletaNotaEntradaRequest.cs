/*
 * Extends FatMovimentoCapaBaseModel with a Caixa value and the answer to the delete prompt.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class DeletaNotaEntradaRequest : FatMovimentoCapaBaseModel
    {
        public string Caixa { get; set; }
        public string PerguntaExcluirNotaEItens { get; set; }
    }
}
