using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

/// <summary>
/// Buyback invoice transmission. The Range and MaxLength limits are checked only when
/// DataAnnotations validation runs.
/// </summary>
public class RennotiaRecompraTransmissaoModel
{
    /// <summary>
    /// Data do documento
    /// </summary>
    [Required]
    public DateTime DtaDocumento { get; set; }

    /// <summary>
    /// Valor ICMS Recompra
    /// </summary>
    public decimal? ValIcms { get; set; }

    /// <summary>
    /// Valor IPI Recompra
    /// </summary>
    public decimal? TotIpi { get; set; }

    /// <summary>
    /// Valor total da Nota Fiscal Recompra
    /// </summary>
    public decimal? TotNotaFiscal { get; set; }

    /// <summary>
    /// Código da Empresa
    /// </summary>
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int Empresa { get; set; }

    /// <summary>
    /// Código da Revenda
    /// </summary>
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int Revenda { get; set; }

    /// <summary>
    /// Número da Nota Fiscal Recompra
    /// </summary>
    [Required]
    [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
    public long NumeroNotaFiscal { get; set; }

    /// <summary>
    /// Série da Nota Fiscal Recompra
    /// </summary>
    [Required]
    [MaxLength(5)]
    public string SerieNotaFiscal { get; set; }

    /// <summary>
    /// Transação da Nota Fiscal Recompra
    /// </summary>
    [Required]
    [MaxLength(3)]
    public string TipoTransacao { get; set; }

    /// <summary>
    /// Contador da Nota Fiscal Recompra
    /// </summary>
    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int Contador { get; set; }

    /// <summary>
    /// Chave de Acesso Nota fiscal recompra
    /// </summary>
    [MaxLength(50)]
    public string? NfeChaveAcesso { get; set; }
}
