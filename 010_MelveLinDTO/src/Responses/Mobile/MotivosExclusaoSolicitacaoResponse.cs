namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Describes one exclusion reason with its code, description and help text.
/// </summary>
public class MotivosExclusaoSolicitacaoResponse
{
    public string DescricaoExclusao { get; set; }
    public int CodigoExclusao { get; set; }
    public string DescricaoAjuda { get; set; }
}
