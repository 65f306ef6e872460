namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

/// <summary>
/// Key fields of a buyback invoice, the same as in the transmission model but with no validation
/// attributes.
/// </summary>
public class RequestNotaFiscalRecompraModel
{
    /// <summary>
    /// Código da Empresa
    /// </summary>
    public int Empresa { get; set; }

    /// <summary>
    /// Código da Revenda
    /// </summary>
    public int Revenda { get; set; }

    /// <summary>
    /// Número da Nota Fiscal Recompra
    /// </summary>
    public long NumeroNotaFiscal { get; set; }

    /// <summary>
    /// Série da Nota Fiscal Recompra
    /// </summary>
    public string SerieNotaFiscal { get; set; }

    /// <summary>
    /// Transação da Nota Fiscal Recompra
    /// </summary>
    public string TipoTransacao { get; set; }

    /// <summary>
    /// Contador da Nota Fiscal Recompra
    /// </summary>
    public int Contador { get; set; }
}
