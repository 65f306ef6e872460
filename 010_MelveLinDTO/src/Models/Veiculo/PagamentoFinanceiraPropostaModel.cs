/*
 * Extends the full payment row with the approver login, condition text, payment type with its
 * description, and an approval-request flag.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class PagamentoFinanceiraPropostaModel : VeiPagamentoModel
{
    public string? LoginUsuFinanceiro { get; set; }
    public string? DesCondicao { get; set; }
    public char? TipoPagto { get; set; }
    public string? DesTipoPagto { get; set; }
    public char? SolicitaAprovacao { get; set; }
}
