/*
 * Minimal vehicle identifier made of renavam, CRV number and CRV type, each bound to a camelCase
 * JSON key and kept as a string.
 */
using Newtonsoft.Json;
using System.Security.Cryptography;

namespace MelveLin.DTO.Models.Veiculo
{
    public class InformacoesBasicasVeiculoUsado
    {
        [JsonProperty("renavam")]
        public string Renavam { get; set; }
        [JsonProperty("numeroCrv")]
        public string NumeroCrv { get; set; }
        [JsonProperty("tipoCrv")]
        public string TipoCrv { get; set; }
    }
}
