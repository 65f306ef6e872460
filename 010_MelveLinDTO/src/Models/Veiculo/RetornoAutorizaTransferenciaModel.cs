/*
 * Result of a transfer authorization as read through Newtonsoft.Json: destination cnpj, operator
 * cpf, timestamp, state, ids and plate.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornoAutorizaTransferenciaModel
    {
        [JsonProperty(PropertyName = "cnpjEstabelecimentoDestino")]
        public string? CnpjEstabelecimentoDestino { get; set; }

        [JsonProperty(PropertyName = "cpfOperadorResponsavelAutorizacao")]
        public string? CpfOperadorResponsavelAutorizacao { get; set; }

        /// <summary>
        /// Newtonsoft parses this into a DateTime?, unlike the string dates in the request models.
        /// </summary>
        [JsonProperty(PropertyName = "dataHoraAutorizacao")]
        public DateTime? DataHoraAutorizacao { get; set; }

        [JsonProperty(PropertyName = "estadoAutorizacaoTransferencia")]
        public string EstadoAutorizacaoTransferencia { get; set; }

        /// <summary>
        /// Id and IdEstoque are plain ints, so missing keys deserialize to 0 rather than null.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "idEstoque")]
        public int IdEstoque { get; set; }

        [JsonProperty(PropertyName = "placaVeiculo")]
        public string? PlacaVeiculo { get; set; }
    }
}
