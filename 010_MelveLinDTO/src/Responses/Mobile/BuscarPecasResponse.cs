/*
 * Pairs a RespostaResponse status with a list of PecaSimplesResponse items; both are null until
 * assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile
{
    public class BuscarPecasResponse
    {
        public RespostaResponse Resposta { get; set; }
        public List<PecaSimplesResponse> Pecas { get; set; }
    }
}
