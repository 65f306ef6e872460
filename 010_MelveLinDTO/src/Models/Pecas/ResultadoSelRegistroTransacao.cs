/*
 * Adds the previous transaction type, a financial-cost flag and the list of question answers to
 * TransacaoModel.
 */
namespace MelveLin.DTO.Models.Pecas;

public class ResultadoSelRegistroTransacao : TransacaoModel
{
    public string TipoTransacaoAnterior { get; set; }
    public bool ConsiderarCustoFinanceiro { get; set; }
    public List<int> RespostasPerguntas { get; set; }
}
