namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Describes an alternative part. Unlike ItemResponse, its unit value, quantity and total are
/// doubles.
/// </summary>
public class PecaAlternativaResponse
{
    public string CodigoItem { get; set; }
    public string DescricaoItem { get; set; }
    public string TipoItem { get; set; }
    public double ValorUnitario { get; set; }
    public double QuantidadeItem { get; set; }
    public double TotalItem { get; set; }
}
