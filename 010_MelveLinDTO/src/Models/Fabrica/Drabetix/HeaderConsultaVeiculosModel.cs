/*
 * Header sent under "HEADER" in RequestModel; Newtonsoft writes each property under the key in its
 * JsonProperty attribute.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class HeaderConsultaVeiculosModel
    {
        [JsonProperty("CNPJ_BIR")]
        public string CnpjBir { get; set; }

        [JsonProperty("COD_BIR")]
        public string CodBir { get; set; }

        /// <summary>
        /// An int, so it is written as a JSON number, unlike the three string fields.
        /// </summary>
        [JsonProperty("SIS_ORIGEM")]
        public int SisOrigem { get; set; }

        [JsonProperty("VERSAO_WS")]
        public string VersaoWs { get; set; }
    }
}
