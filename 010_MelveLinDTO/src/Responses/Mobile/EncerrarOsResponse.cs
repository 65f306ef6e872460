/*
 * Returns only a RespostaResponse when a service order is closed.
 */
namespace MelveLin.DTO.Responses.Mobile;

public class EncerrarOsResponse
{
    public RespostaResponse Resposta { get; set; }
}
