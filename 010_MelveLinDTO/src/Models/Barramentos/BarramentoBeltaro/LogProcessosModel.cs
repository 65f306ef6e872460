/*
 * Declares log payloads. LogProcessosModel is serialized with Newtonsoft.Json under lowercase
 * names, LogProcessosChaveModel holds an origin IP and error text, and LogModel records one timed
 * call with its request, response and extra info.
 */
using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Barramentos.BarramentoBeltaro
{
    public class LogProcessosModel 
    {
        /// <summary>
        /// JsonProperty fixes the wire names, so renaming these C# properties does not change the
        /// JSON.
        /// </summary>
        [JsonProperty("processo")]
        public string? Processo { get; set; }

        [JsonProperty("endpoint")]
        public string? Endpoint { get; set; }

        [JsonProperty("chave")]
        public string? Chave { get; set; }

        [JsonProperty("log")]
        public string? Log { get; set; }
    }

    public class LogProcessosChaveModel
    {
        public string? IpOrigem { get; set; }
        public string? Erro { get; set; }
    }

    public class LogModel
    {
        public string? Processo { get; set; }
        public bool Error { get; set; }
        public DateTime HorarioInicio { get; set; }
        public DateTime HorarioFim { get; set; }
        public string? Origem { get; set; }
        public string? Protocolo { get; set; }
        public string? Metodo { get; set; }
        public string? Endpoint { get; set; }
        public string? EndpointShort { get; set; }
        public string? Token { get; set; }
        public string? Chave { get; set; }
        public string? Request { get; set; }
        public string? Response { get; set; }
        /// <summary>
        /// Info is a non-nullable object with no initializer, so it is null until set.
        /// </summary>
        public object Info { get; set; }
    }
}
