namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Describes one sort option with its int code, description and NovoUsado value.
/// </summary>
public class OrdenacoResponse
{
    public int CodigoOrdenacao { get; set; }
    public string DescricaoOrdenacao { get; set; }
    public string NovoUsado { get; set; }
}
