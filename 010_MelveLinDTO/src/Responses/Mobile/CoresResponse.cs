/*
 * Describes one colour option as a string code and a description.
 */
namespace MelveLin.DTO.Responses.Mobile;

public class CoresResponse
{
    public string Codigo { get; set; }
    public string Descricao { get; set; }
}
