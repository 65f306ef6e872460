/*
 * Pairs an Id with an optional date window. TipoRecurso becomes "payment" when it is not set.
 */
using System;

namespace MelveLin.DTO.Requests.Financeiro
{
    public class ImprimeComprovanteRequest
    {
        public string Id { get; set; }

        public DateTime? DtaInicio { get; set; }

        public DateTime? DtaFim { get; set; }

        public string TipoRecurso { get; set; } = "payment";
    }
}
