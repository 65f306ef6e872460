/*
 * Carries an invoice's number, series, transaction type, counter, order and item, typed as in both
 * nota fiscal models.
 */
namespace MelveLin.DTO.Models.Fabrica.Obvavex;

public class ProcessoObvavexModelNotaFiscal
{
    public int? NumeroNotaFiscal { get; set; }
    public string SerieNotaFiscal { get; set; }
    public string TipoTransacao { get; set; }
    public int? Contador { get; set; }
    public int? OrdemServico { get; set; }
    public int? OrdemItem { get; set; }
}
