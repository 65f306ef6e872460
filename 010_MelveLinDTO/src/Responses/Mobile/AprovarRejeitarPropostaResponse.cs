/*
 * Response that holds nothing but a RespostaResponse status and has no payload of its own.
 */
namespace MelveLin.DTO.Responses.Mobile
{
    public class AprovarRejeitarPropostaResponse
    {
        public RespostaResponse Resposta { get; set; }
    }
}
