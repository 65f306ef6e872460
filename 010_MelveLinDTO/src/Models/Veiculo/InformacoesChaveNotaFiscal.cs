/*
 * Invoice-key message with the key, an event string, a plate, and an optional stock id that stays
 * null when the JSON omits it.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class InformacoesChaveNotaFiscal
    {
        [JsonProperty("chaveNotaFiscal")]
        public string ChaveNotaFiscal { get; set; }
        [JsonProperty("evento")]
        public string Evento { get; set; }
        [JsonProperty("idEstoque")]
        public int? IdEstoque { get; set; }
        [JsonProperty("placa")]
        public string Placa { get; set; }
    }
}
