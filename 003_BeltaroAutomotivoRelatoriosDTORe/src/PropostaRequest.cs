/*
 * Pairs the fields inherited from Model.InfoRevendaModel with an optional list of flat
 * PropostaRequest rows.
 */
namespace Beltaro.Automotivo.Relatorios.DTO.Requests;

public class AprovacaoPropostaFinanceiraRequest : Model.InfoRevendaModel
{
    public IList<PropostaRequest>? ListaPropostas { get; set; }
}

public class PropostaRequest
{
    public int Proposta { get; set; }
    public string? DescModelo { get; set; }
    public string? NomeCliente { get; set; }
    public string? Veiculo { get; set; }
    public string? Vendedor { get; set; }
    /// <summary>
    /// Non-nullable, so an absent date stays at its default, DateTime.MinValue.
    /// </summary>
    public DateTime DtaEmissao { get; set; }
    public string? Situacao { get; set; }
}
