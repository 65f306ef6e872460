/*
 * Request body serialized with snake_case JSON names; Cnpjs starts as an empty list, so callers
 * can add entries without a null check.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Configuracao.SalesForce
{
    public class ConsultaChamadosSalesForceRequest
    {
        [JsonProperty("produto")]
        public string Produto { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("filtrar_pelo_produto")]
        public bool FiltrarPeloProduto { get; set; }

        [JsonProperty("cnpjs")]
        public List<string> Cnpjs { get; set; } = new List<string>();
    }
}
