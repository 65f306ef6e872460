/*
 * Holds the smaller MBCV types: a customer contact row, a monitor log entry that extends the OS
 * log model, login credentials, the token reply from authentication, and the error shapes of the
 * API. TokenMbcvModel and Erro bind to camelCase JSON keys through Newtonsoft attributes, while
 * the contact, log and credential classes carry none.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class ClienteContatoMbcvModel {
    public int NroContato { get; set; }
    public string DddTelefoneContatoCliente { get; set; }
    public string TelefoneContatoCliente { get; set; }
    public string PaisCelularContatoCliente { get; set; }
    public string DddCelularContatoCliente { get; set; }
    public string CelularContatoCliente { get; set; }
    public string EmailContatoCliente { get; set; }
}

public class RennotiaMonitorLogMbcvModel : RennotiaMonitorLogOsModel {
    public string UrlApiExecutada { get; set; }
    public int Operacao { get; set; }
    public string TipoLog { get; set; }
}

public class RennotiaAutenticacaoMbcvModel {
    public string Usuario { get; set; }
    public string Senha { get; set; }
    public string Cliente { get; set; }
}

public class TokenMbcvModel {

    [JsonProperty(PropertyName = "authenticated")]
    public bool Autenticou { get; set; }

    /// <summary>
    /// Creation and expiry times stay as the raw strings from the reply, so they must be parsed
    /// before they can be compared to the clock.
    /// </summary>
    [JsonProperty(PropertyName = "created")]
    public string DataCriacaoToken { get; set; }

    [JsonProperty(PropertyName = "expiration")]
    public string DataVencimentoToken { get; set; }

    [JsonProperty(PropertyName = "accessToken")]
    public string TokenAcesso { get; set; }

    [JsonProperty(PropertyName = "refreshToken")]
    public string RefresToken { get; set; }

    [JsonProperty(PropertyName = "message")]
    public string Mensagem { get; set; }

    [JsonProperty(PropertyName = "isValid")]
    public bool IsValid { get; set; }
    
    [JsonProperty(PropertyName = "errors")]
    public List<Erro> Erros { get; set; }

    /// <summary>
    /// StatusCode has no JsonProperty, so Newtonsoft matches it only to a key spelled as the
    /// property, ignoring case. When the body has no such key, it keeps its default value of 0.
    /// </summary>
    public System.Net.HttpStatusCode StatusCode { get; set; }
}

public class ErroPesquisa : Erro {

    /// <summary>
    /// These keys contain a dot, which Newtonsoft treats as part of a flat key name. They therefore
    /// match a literal cliente.bairro entry inside errors, not a nested cliente object.
    /// </summary>
    [JsonProperty(PropertyName = "cliente.bairro")]
    public List<Array>? Bairro { get; set; }

    [JsonProperty(PropertyName = "cliente.numeroLogradouro")]
    public object?[] NumeroLogradouro { get; set; }
}

public class Erro {

    [JsonProperty(PropertyName = "propertyName")]
    public string ErroNome { get; set; }

    [JsonProperty(PropertyName = "errorMessage")]
    public string ErroMensagem { get; set; }

    [JsonProperty(PropertyName = "errorCode")]
    public string ErroCodigo { get; set; }
}
