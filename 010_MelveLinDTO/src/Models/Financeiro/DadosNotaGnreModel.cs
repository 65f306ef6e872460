/*
 * Carries one invoice's keys (Empresa, Revenda, number, series, TipoTransacao, Contador), the
 * customer UF and five unvalidated tax amounts; the amounts are nullable, so an absent amount
 * stays distinct from zero.
 */
namespace MelveLin.DTO.Models.Financeiro;

public class DadosNotaGnreModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long NumeroNotaFiscal { get; set; }
    public string SerieNotaFiscal { get; set; }
    public string TipoTransacao { get; set; }
    public int Contador { get; set; }
    public string UFCliente { get; set; }
    public decimal? ValFcpSt { get; set; }
    public decimal? ValFcp { get; set; }
    public decimal? ValIcmsPartilUfRem { get; set; }
    public decimal? ValIcmsPartilUfDest { get; set; }
    public decimal? ValIcmsRetido { get; set; }
}
