/*
 * Describes one fuel option, with its code, description and NovoUsado value.
 */
namespace MelveLin.DTO.Responses.Mobile;

public class CombustiveiResponse
{
    public string CodigoCombustivel { get; set; }
    public string DescricaoCombustivel { get; set; }
    public string NovoUsado { get; set; }
}
