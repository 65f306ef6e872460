/*
 * Holds a query filter that Newtonsoft.Json maps to upper-case JSON keys; the start and end dates
 * stay raw strings, so no date format is checked here.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4020
{
    public class FatConsultaPgtoCredPJRequest
    {
        [JsonProperty("EMPRESAS")]
        public List<Empresa> Empresas { get; set; }

        [JsonProperty("DATAINICIAL")]
        public string DataInicial { get; set; }

        [JsonProperty("DATAFINAL")]
        public string DataFinal { get; set; }

        [JsonProperty("ID")]
        public string Id { get; set; }

        /// <summary>
        /// This key and Modelo's are written in mixed case, unlike the rest, and are emitted
        /// exactly so on output.
        /// </summary>
        [JsonProperty("Transacao")]
        public List<Transacao> Transacao { get; set; }

        [JsonProperty("Modelo")]
        public List<Modelo> Modelo { get; set; }

    }
}
