/*
 * Builds the service-data request and reads two reply shapes. SendServiceDataModel starts with new
 * client, vehicle and service objects, so its nested parts are never null unless someone sets them
 * to null. ResponsePesquisaMbcvMovel reads errors as a list of Erro. RetornoPesquisaMbcvModel
 * reads them as one ErroPesquisa object and adds type, title, status and traceId, so a body must
 * be read into the class whose errors shape it matches.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;
public class SendServiceDataModel {
    [JsonProperty(PropertyName = "cliente")]
    public RennotiaClientMbcvModel Cliente { get; set; } = new RennotiaClientMbcvModel();
    [JsonProperty(PropertyName = "veiculo")]
    public RennotiaVeiculoMbcvModel Veiculo { get; set; } = new RennotiaVeiculoMbcvModel();
    [JsonProperty(PropertyName = "servico")]
    public RennotiaServicoMbcvModel Servico { get; set; } = new RennotiaServicoMbcvModel();
}

public class ResponsePesquisaMbcvMovel {

    [JsonProperty(PropertyName = "isValid")]
    public bool isValid { get; set; }

    [JsonProperty(PropertyName = "idProtocolo")]
    public int IdProtocolo { get; set; }

    [JsonProperty(PropertyName = "errors")]
    public List<Erro> Erros { get; set; }
}

public class RetornoPesquisaMbcvModel {
    
    [JsonProperty(PropertyName = "type")]
    public string Type { get; set; }

    [JsonProperty(PropertyName = "title")]
    public string Title { get; set; }

    [JsonProperty(PropertyName = "status")]
    public string Status { get; set; }

    [JsonProperty(PropertyName = "isValid")]
    public bool Validacao { get; set; }

    [JsonProperty(PropertyName = "idProtocolo")]
    public int IdProtocolo { get; set; }

    [JsonProperty(PropertyName = "traceId")]
    public string TraceId { get; set; }

    [JsonProperty(PropertyName = "errors")]
    public ErroPesquisa Erros { get; set; }
}
