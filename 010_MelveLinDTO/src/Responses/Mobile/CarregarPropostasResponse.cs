/*
 * Returns a list of proposals together with a RespostaResponse.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile;

public class CarregarPropostasResponse
{
    public List<PropostaResponse> Propostas { get; set; }
    public RespostaResponse Resposta { get; set; }
}
