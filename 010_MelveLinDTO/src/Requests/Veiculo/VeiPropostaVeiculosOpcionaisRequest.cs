/*
 * Carries the Empresa, Revenda and Proposta of a proposal. Each is marked Ignore, so a value of 0
 * is left out when serialized; for example, Empresa 0 produces no Empresa field.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Veiculo;

public class VeiPropostaVeiculosOpcionaisRequest
{
    [JsonProperty("Empresa", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public int Empresa { get; set; }
    [JsonProperty("Revenda", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public int Revenda { get; set; }
    [JsonProperty("Proposta", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public int Proposta { get; set; }
}
