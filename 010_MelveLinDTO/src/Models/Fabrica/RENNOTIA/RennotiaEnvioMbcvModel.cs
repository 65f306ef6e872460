/*
 * Root body written with Newtonsoft.Json. It holds the version, dms, extraction time and pass
 * identifier, followed by the dealer, customer and vehicle objects and a list of service orders.
 * Under default settings, a null DataExtracaoDMS is written as JSON null.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class RennotiaEnvioMbcvModel {

    [JsonProperty("versao")]
    public string Versao { get; set; }

    [JsonProperty("dataExtracaoDMS")]
    public DateTime? DataExtracaoDMS { get; set; }

    [JsonProperty("dms")]
    public string Dms { get; set; }

    [JsonProperty("identificadorPassagem")]
    public string IdentificadorPassagem { get; set; }

    [JsonProperty("concessionario")]
    public RennotiaConcessionarioModel Concessionario { get; set; }

    [JsonProperty("cliente")]
    public RennotiaClienteModel Cliente { get; set; }

    [JsonProperty("veiculo")]
    public RennotiaVeiculoModel Veiculo { get; set; }

    [JsonProperty("ordemServico")]
    public List<RennotiaOrdemServicoModel> OrdemServico { get; set; }
}
