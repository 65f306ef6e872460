using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.VW.Ck91
{
    /// <summary>
    /// CK4 cancellation of a service order (OFI_ORDEM_SERVICO in situation 7); TipoCancelamento is
    /// always OS. Dates are read as text and rewritten as ddMMyyyyHHmm before sending.
    /// </summary>
    public class Ck4001TipoOrdemServico
    {
        [JsonProperty("tipo_de_cancelamento")]
        public string TipoCancelamento { get; set; }

        [JsonProperty("numero_do_dn")]
        public string NumeroDn { get; set; }

        [JsonProperty("numero_da_os")]
        public string NumeroOrdemServico { get; set; }

        [JsonProperty("data_e_hora_da_abertura_da_os")]
        public string DataAberturaOrdemServico { get; set; }

        [JsonProperty("data_e_hora_do_fechamento_da_os")]
        public string DtFechamento { get; set; }

        [JsonProperty("data_e_hora_do_cancelamento")]
        public string DtCancelamento { get; set; }

        [JsonIgnore]
        public int? Contato { get; set; }
    }
}
