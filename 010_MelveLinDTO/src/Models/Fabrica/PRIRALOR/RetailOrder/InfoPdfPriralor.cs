namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.RetailOrder;

/// <summary>
/// INFORMAÇÕES DO PDF DA PRIRALOR
/// </summary>
public class InfoPdfPriralor
{
    /// <summary>
    /// The same file can be held as text in ClobArquivo or as raw bytes in ByteArquivo.
    /// </summary>
    public string NomeArquivo { get; set; }
    public string ClobArquivo { get; set; }
    public byte[] ByteArquivo { get; set; }
}
