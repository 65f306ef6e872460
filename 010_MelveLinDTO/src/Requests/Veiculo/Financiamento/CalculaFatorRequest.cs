/*
 * Extends the ProcurarRequest financing search with the chosen Financeira, Prazo and Tabela, plus
 * the Fator, TaxaRetorno, Parcela and Retorno values.
 */
namespace MelveLin.DTO.Requests.Veiculo.Financiamento;

public class CalculaFatorRequest : ProcurarRequest
{
    public int Financeira { get; set; }
    public int? Prazo { get; set; }
    public string Tabela { get; set; }
    public double? Fator { get; set; }
    public double? TaxaRetorno { get; set; }
    public double? Parcela { get; set; }
    public double? Retorno { get; set; }
}
