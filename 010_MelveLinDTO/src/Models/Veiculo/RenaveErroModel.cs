/*
 * Error bodies returned by two external services, read with Newtonsoft: one with title, timestamp,
 * detail and end-user message, the other with one message; absent fields stay null.
 */
using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class RenaveErroModel
    {
        [JsonProperty("titulo")]
        public string? Titulo { get; set; }

        [JsonProperty("dataHora")]
        public DateTime? DataHora { get; set; }

        [JsonProperty("detalhe")]
        public string? Detalhe { get; set; }

        [JsonProperty("mensagemParaUsuarioFinal")]
        public string? MensagemParaUsuarioFinal { get; set; }
    }

    public class DataStockErroModel
    {
        [JsonProperty("message")]
        public string? Message { get; set; }
    }
}
