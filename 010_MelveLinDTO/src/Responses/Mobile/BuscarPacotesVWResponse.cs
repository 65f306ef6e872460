/*
 * Pairs a RespostaResponse status with a list of CategoriaResponse items; both are null until
 * assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile
{
    public class BuscarPacotesVWResponse
    {
        public RespostaResponse Resposta { get; set; }
        public List<CategoriaResponse> Categorias { get; set; }
    }
}
