/*
 * Pairs a RespostaResponse status with a list of PacoteResponse items; the list is null unless
 * set.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile
{
    public class BuscarPacotesResponse
    {
        public RespostaResponse Resposta { get; set; }
        public List<PacoteResponse> Pacotes { get; set; }
    }
}
