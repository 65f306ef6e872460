/*
 * Holds the inputs of a financing search: the Usuario, Empresa and Revenda asking, the vehicle's
 * AnoVeiculo, NovoUsado and Modelo, the Cliente and Tipovenda, and the proposed deal in the
 * Con-prefixed fields.
 */
namespace MelveLin.DTO.Requests.Veiculo.Financiamento;

public class ProcurarRequest
{
    public int Usuario { get; set; }
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int AnoVeiculo { get; set; }
    public string NovoUsado { get; set; }
    public string Modelo { get; set; }
    public string Cliente { get; set; }
    public string Tipovenda { get; set; }
    public char Tipo { get; set; }
    public double? ConPerEntrada { get; set; }
    public double? ConEntrada { get; set; }
    /// <summary>
    /// Unlike the nullable Con fields, these two are plain doubles, so an absent value reads as 0.
    /// </summary>
    public double ConValorVeiculo { get; set; }
    public double ConFinanciado { get; set; }
    public int? ConNrParcelas { get; set; }
    public double? ConValParcelas { get; set; }
    public string ConTabela { get; set; }
}
