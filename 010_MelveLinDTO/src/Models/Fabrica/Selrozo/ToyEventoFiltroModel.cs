/*
 * Defines filter criteria for event searches, plus a Swagger example of them. Status is a
 * ToyMonitorEventoStatus value that Newtonsoft writes by member name, and the example provider
 * fills in a sample covering the last day up to the current time.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Swashbuckle.AspNetCore.Filters;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyEventoFiltroModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Ficha { get; set; }

        /// <summary>
        /// EnumDataType rejects integers that match no declared member, and StringEnumConverter
        /// reads and writes the member name, so the JSON carries, for instance, "ProcessadoOK"
        /// rather than a number.
        /// </summary>
        [EnumDataType(typeof(ToyMonitorEventoStatus))]
        [JsonConverter(typeof(StringEnumConverter))]
        public ToyMonitorEventoStatus Status { get; set; }

        public DateTime? DataGeracaoInicio { get; set; }
        
        public DateTime? DataGeracaoFim { get; set; }
        
        public string Chassi { get; set; }
        
        public string Evento { get; set; }
    }

    public class ToyEventoFiltroModelExample : IExamplesProvider<ToyEventoFiltroModel>
    {
        public ToyEventoFiltroModel GetExamples()
        {
            return new ToyEventoFiltroModel()
            {
                Status = ToyMonitorEventoStatus.ProcessadoOK,
                Ficha = 0,
                DataGeracaoInicio = DateTime.Now.AddDays(-1),
                DataGeracaoFim = DateTime.Now,
                Chassi = "",
                Evento = "",
                Empresa = 0,
                Revenda = 0
            };
        }
    }
}
