/*
 * Defines four unvalidated inputs: a date range, a form filter that adds an event name and status,
 * a list of Sequencia values to reprocess, and a WorkOrderId for a log lookup.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaFilaProcFiltroDataRequest
    {
        public DateTime DataInicio { get; set; }
        public DateTime DataFinal { get; set; }
    }

    public class ScaFilaProcFiltroFormularioRequest
    {
        public string EventoKafka { get; set; }
        public string Status { get; set; }
        public DateTime DataInicio { get; set; }
        public DateTime DataFinal { get; set; }
    }

    public class ScaListaReprocessar
    {
        public System.Collections.Generic.List<long> Sequencia { get; set; }
    }

    public class ScaFilaProcBuscarLog
    {
        public string WorkOrderId { get; set; }
    }
}
