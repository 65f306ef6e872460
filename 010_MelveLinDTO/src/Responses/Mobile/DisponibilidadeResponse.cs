/*
 * Describes one availability option with an int code, a description and a colour.
 */
namespace MelveLin.DTO.Responses.Mobile;

public class DisponibilidadeResponse
{
    public int CodigoDisponibilidade { get; set; }
    public string DescricaoDisponibilidade { get; set; }
    public string CorDisponibilidade { get; set; }
}
