/*
 * Wraps only a RespostaResponse, which holds an error value and messages.
 */
namespace MelveLin.DTO.Responses.Mobile
{
    public class RemoverFormaPagamentoResponse
    {
        public RespostaResponse Resposta { get; set; }
    }

}
