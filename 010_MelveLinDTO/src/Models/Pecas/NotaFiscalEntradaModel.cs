/*
 * Describes an incoming invoice keyed by Empresa, Revenda and Contador. It holds the operation
 * code, the transaction types of the service and of the invoice, the status, the document date,
 * the sub-type, the number, the series and the access key. Nullable doubles hold the IPI,
 * packaging, freight, insurance, financial-charge and invoice totals. Single-character flags mark
 * retained-ICMS summing and the special ST regime.
 */
namespace MelveLin.DTO.Models.Pecas;

public class NotaFiscalEntradaModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Contador { get; set; }
    public int FatOperacao { get; set; }
    public Nullable<char> SomaIcmsRetido { get; set; }
    public string TipoTransacao { get; set; }
    public string TipoTransacaoNF { get; set; }
    public Nullable<double> TotIpi { get; set; }
    public Nullable<char> RegimeEspecialSt { get; set; }
    public Nullable<double> ValorEmbalagem { get; set; }
    public Nullable<double> ValorFrete { get; set; }
    public Nullable<double> ValorSeguro { get; set; }
    public Nullable<double> ValorEncFinanceiros { get; set; }
    public char Status { get; set; }
    public Nullable<double> TotalNotaFiscal { get; set; }
    public DateTime DataDocumento { get; set; }
    public char SubTipoTransacao { get; set; }
    public long NumeroNotaFiscal { get; set; }
    public string SerieNotaFiscal { get; set; }
    public string ChaveAcesso { get; set; }
}
