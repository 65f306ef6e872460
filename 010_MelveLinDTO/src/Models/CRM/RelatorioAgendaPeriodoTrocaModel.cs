/*
 * Holds one report row for the trade-period schedule. Unlike AgendaPeriodoTrocaModel, DataVenda is
 * a string here, so any date formatting happens before the row is filled.
 */
namespace MelveLin.DTO.Models.CRM;

public class RelatorioAgendaPeriodoTrocaModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
    public string Chassi { get; set; }
    public string Veiculo { get; set; }
    public string NomeCliente { get; set; }
    public int RegiaoCliente { get; set; }
    public string DescricaoPeriodoTroca { get; set; }
    public int? KmAtual { get; set; }
    public string DataVenda { get; set; }
    public string ProximoPeriodoTroca { get; set; }
    public string NomeVendedor { get; set; }
}
