/*
 * Request body for cancelling a stock exit; it identifies the stock entry by idEstoque and the
 * vehicle by chassi.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class InformacaoCancelarSaida
    {
        [JsonProperty(PropertyName = "cpfOperador")]
        public string? CpfOperador { get; set; }

        /// <summary>
        /// The date is kept as a string, so its format is whatever the caller sends and nothing
        /// parses it here.
        /// </summary>
        [JsonProperty(PropertyName = "dataCancelamentoSaidaEstoque")]
        public string? DataCancelamentoSaidaEstoque { get; set; }

        [JsonProperty(PropertyName = "idEstoque")]
        public int? idEstoque { get; set; }

        [JsonProperty(PropertyName = "chassi")]
        public string? Chassi { get; set; }
    }
}
