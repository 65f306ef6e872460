/*
 * Pairs a RespostaResponse status with a list of ServicoResponse items; both are null until
 * assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile
{
    public class BuscarServicosResponse
    {
        public RespostaResponse Resposta { get; set; }
        public List<ServicoResponse> Servicos { get; set; }
    }
}
