/*
 * Pairs a total amount with the list of payment conditions for it.
 */
namespace MelveLin.DTO.Models.Pecas;

public class InformacoesPagamentoPecPecaBalcaoModel
{ 
    public decimal ValorTotal { get; set; }
    public List<PecConsultaCondicoesPagamentoAtendimentoBalcaoModel> ListaPagamentos { get; set; }
}
