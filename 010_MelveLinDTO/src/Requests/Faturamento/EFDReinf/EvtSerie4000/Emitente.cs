/*
 * Maps the JSON keys CNPJ and CODIGO onto three one-property classes; code in EvtSerie4000 and its
 * sub-namespaces binds Empresa here, not EFDReinf.Empresa.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000
{
    public class Empresa
    {
        [JsonProperty("CNPJ")]
        public string Cnpj { get; set; }
    }
    public class Transacao
    {
        [JsonProperty("CODIGO")]
        public string Codigo { get; set; }
    }
    public class Modelo
    {
        [JsonProperty("CODIGO")]
        public string Codigo { get; set; }
    }
}
