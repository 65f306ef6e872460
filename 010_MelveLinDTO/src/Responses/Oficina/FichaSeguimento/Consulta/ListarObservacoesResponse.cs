/*
 * One dated observation; DtaObservacao is non-nullable and defaults to DateTime.MinValue.
 */
using System;

namespace MelveLin.DTO.Responses.Oficina.FichaSeguimento.Consulta
{
    public class ListarObservacoesResponse
    {
        public DateTime DtaObservacao { get; set; }
        public string DesObservacao { get; set; }
    }
}
