namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Holds tax, item total and discount amounts, all as strings.
/// </summary>
public class FranquiaResponse
{
    public string ValorImposto { get; set; }
    public string TotalItem { get; set; }
    public string ValorDesconto { get; set; }
}
