/*
 * Maps a JSON market-relationship response. RelacionamentoMercado holds an outcome flag, a
 * message, an update date as text, an overall index as text and a list of
 * RelacionamentoMercadoSetor entries. Each entry names a sector, its degree of relationship and a
 * message. Every property is nullable and left out on serialization when null, and the list stays
 * null if its key is missing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class RelacionamentoMercado
    {

        [JsonProperty("success", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Success { get; set; }

        [JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; }

        [JsonProperty("dtAtualizacao", NullValueHandling = NullValueHandling.Ignore)]
        public string DtAtualizacao { get; set; }

        [JsonProperty("indiceRelacionamentoMercado", NullValueHandling = NullValueHandling.Ignore)]
        public string IndiceRelacionamentoMercado { get; set; }

        [JsonProperty("relacionamentoMercadoSetor", NullValueHandling = NullValueHandling.Ignore)]
        public List<RelacionamentoMercadoSetor> RelacionamentoMercadoSetor { get; set; }
    }

    public class RelacionamentoMercadoSetor
    {

        [JsonProperty("setor", NullValueHandling = NullValueHandling.Ignore)]
        public string Setor { get; set; }

        [JsonProperty("grauRelacionamento", NullValueHandling = NullValueHandling.Ignore)]
        public string GrauRelacionamento { get; set; }

        [JsonProperty("mensagem", NullValueHandling = NullValueHandling.Ignore)]
        public string Mensagem { get; set; }
    }
}
