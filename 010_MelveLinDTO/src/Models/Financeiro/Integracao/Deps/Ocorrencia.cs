using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    /// <summary>
    /// Uma ocorrência das pendências e restrições financeiras da consulta Deps.
    /// </summary>
    public class Ocorrencia
    {
        [JsonProperty(PropertyName = "informante", NullValueHandling = NullValueHandling.Ignore)]
        public string Informante { get; set; }
    }
}
