/*
 * Deserializes field-measure data into a list of measures, each with its code, name, type and
 * start and end dates, all held as strings with no parsing.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Fabrica.RENNOTIA
{
    public class RennotiaClaraMedidaCampoResponse
    {
        /// <summary>
        /// This is null, not empty, when fieldMeasures is missing from the reply.
        /// </summary>
        [JsonProperty("fieldMeasures")]
        public List<RennotiaClaraMedidaCampoModel> FieldMeasures { get; set; }
    }

    public class RennotiaClaraMedidaCampoModel
    {
        [JsonProperty("fieldMeasure")]
        public string FieldMeasure { get; set; }

        [JsonProperty("fieldMeasureName")]
        public string FieldMeasureName { get; set; }

        [JsonProperty("startDate")]
        public string StartDate { get; set; }

        [JsonProperty("endDate")]
        public string EndDate { get; set; }

        [JsonProperty("fieldMeasureType")]
        public string FieldMeasureType { get; set; }
    }

}
