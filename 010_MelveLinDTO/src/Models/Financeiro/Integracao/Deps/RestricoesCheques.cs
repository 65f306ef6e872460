/*
 * Holds a set of cheque-related sections as one JSON object, read and written by Newtonsoft.Json.
 * Each property maps to a fixed camelCase key through JsonProperty. Because
 * NullValueHandling.Ignore is set, null sections are left out when serializing, and explicit JSON
 * nulls are skipped when reading.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps;

/// <summary>
/// Any section whose key is missing stays null, so callers must check each one before use. Alertas
/// is a list, while AlertasV2 is a single object under a separate key, and either can be filled
/// without the other.
/// </summary>
public class RestricoesCheques
{
    /// <summary>
    /// Campo alertas
    /// </summary>        
    [JsonProperty(PropertyName = "alertas", NullValueHandling = NullValueHandling.Ignore)]
    public List<Alerta> Alertas { get; set; }

    /// <summary>
    /// Campo alertasV2
    /// </summary>   
    [JsonProperty(PropertyName = "alertasV2", NullValueHandling = NullValueHandling.Ignore)]
    public AlertasV2 AlertasV2 { get; set; }

    /// <summary>
    /// Campo chequesDevolvidosSemFundo
    /// </summary>           
    [JsonProperty(PropertyName = "chequesDevolvidosSemFundo", NullValueHandling = NullValueHandling.Ignore)]
    public ChequesDevolvidosSemFundo ChequesDevolvidosSemFundo { get; set; }

    /// <summary>
    /// Campo chequesDevolvidosOutrosMotivos
    /// </summary>    
    [JsonProperty(PropertyName = "chequesDevolvidosOutrosMotivos", NullValueHandling = NullValueHandling.Ignore)]
    public ChequesDevolvidosOutrosMotivos ChequesDevolvidosOutrosMotivos { get; set; }

    /// <summary>
    /// Campo chequesSustados
    /// </summary>   
    [JsonProperty(PropertyName = "chequesSustados", NullValueHandling = NullValueHandling.Ignore)]
    public ChequesSustados ChequesSustados { get; set; }

    /// <summary>
    /// Campo chequesDevolvidosInformadosUsuario
    /// </summary>     
    [JsonProperty(PropertyName = "chequesDevolvidosInformadosUsuario", NullValueHandling = NullValueHandling.Ignore)]
    public ChequesDevolvidosInformadosUsuario ChequesDevolvidosInformadosUsuario { get; set; }
}
