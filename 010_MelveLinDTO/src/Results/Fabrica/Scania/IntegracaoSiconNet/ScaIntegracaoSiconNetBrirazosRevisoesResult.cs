/*
 * Maps one revision entry from the SiconNet integration, renaming English JSON keys to Portuguese
 * properties. All six fields are strings, including both kilometre values and the execution date,
 * so numeric or date handling happens in the caller. Note the all-lowercase "tolerancekm" key.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Fabrica.Scania.IntegracaoSiconNet
{
    public class ScaIntegracaoSiconNetBrirazosRevisoesResult
    {
        [JsonProperty(PropertyName = "revisionType")]
        public string TipoRevisao { get; set; }
        [JsonProperty(PropertyName = "description")]
        public string Descricao { get; set; }
        [JsonProperty(PropertyName = "programmedKm")]
        public string QuilometragemProgramada { get; set; }
        [JsonProperty(PropertyName = "tolerancekm")]
        public string QuilometragemTolerada { get; set; }
        [JsonProperty(PropertyName = "executionDate")]
        public string DataExecucao { get; set; }
        [JsonProperty(PropertyName = "situation")]
        public string Situacao { get; set; }
    }
}
