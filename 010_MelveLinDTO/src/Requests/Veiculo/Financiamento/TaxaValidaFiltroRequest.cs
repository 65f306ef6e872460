/*
 * Holds the Usuario and the same Con deal fields as ProcurarRequest, without company, vehicle or
 * customer data, for use as a rate filter.
 */
namespace MelveLin.DTO.Requests.Veiculo.Financiamento;

public class TaxaValidaFiltroRequest
{
    public int Usuario { get; set; }
    public double? ConPerEntrada { get; set; }
    public double? ConEntrada { get; set; }
    public double ConValorVeiculo { get; set; }
    public int? ConNrParcelas { get; set; }
    public double? ConValParcelas { get; set; }
    public string ConTabela { get; set; }
}
