/*
 * Pairs a detailed service order with a RespostaResponse for the mobile client.
 */
namespace MelveLin.DTO.Responses.Mobile;

public class CarregarOsResponse
{
    public OrdemServicoDetalhadaResponse OrdemServicoDetalhada { get; set; }
    public RespostaResponse Resposta { get; set; }
}
