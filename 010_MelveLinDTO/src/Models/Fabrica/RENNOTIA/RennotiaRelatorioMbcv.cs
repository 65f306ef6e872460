/*
 * Holds the rows read for MBCV sending and for the opportunity export. RennotiaDadosOsMbcvModel
 * describes one service order and RennotiaDadosVeiculosMbcvModel one vehicle sale, and both share
 * the same customer, delivery address, contact and consent fields.
 * RennotiaObterRegistrosEnvioOportunidadesModel is a stored opportunity row.
 * EnvioOportunidadesRequest is its JSON form with cr093 keys, and RetornoApiEnvioOportunidades
 * wraps the reply, whose body reuses the request fields.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class RennotiaDadosOsMbcvModel {
    public int NumeroOS { get; set; }
    /// <summary>
    /// Contato is an int here and in the vehicle-sale row. The opportunity row holds it as a long?
    /// and RENNOTIAFichaGerenciamentoModel as a long, so copying between them needs a conversion.
    /// </summary>
    public int Contato { get; set; }
    public int NroSolicitacao { get; set; }
    public string TipoServico { get; set; }
    public string TipoServicoRENNOTIA { get; set; }
    public int Vendedor { get; set; }
    public string NomeVendedor { get; set; }
    public int CodigoCliente { get; set; }
    public string NomeCliente { get; set; }
    public string TipoCliente { get; set; }
    public string TipoClienteFornecedor { get; set; }
    public string CategoriaCliente { get; set; }
    public string CpfCliente { get; set; }
    /// <summary>
    /// This class has both CpfCliente and CgcCliente, while RennotiaClientMbcvModel has a single
    /// documento key, so one of them must be chosen when building the client payload.
    /// </summary>
    public string CgcCliente { get; set; }
    public string LogradouroEntrega { get; set; }
    public string NumeroEntrega { get; set; }
    public string ComplementoEntrega { get; set; }
    public string BairroEntrega { get; set; }
    public string CepEntrega { get; set; }
    public string CidadeEntrega { get; set; }
    public string UfEntrega { get; set; }
    public string EmailCasa { get; set; }
    public string EmailTrabalho { get; set; }
    /// <summary>
    /// The consent fields are strings and must be turned into the bools of RennotiaClientMbcvModel
    /// before sending.
    /// </summary>
    public string AceitaSms { get; set; }
    public string AceitaContatoTelefone { get; set; }
    public string AceitaContatoCelular { get; set; }
    public string AceitaContatoEmailResidencial { get; set; }
    public string AceitaContatoEmailComercial { get; set; }
    /// <summary>
    /// Phones here are a DDD plus a number only. RennotiaClientMbcvModel also expects a DDI for
    /// each phone, and these rows do not carry one.
    /// </summary>
    public string DDDTelefone { get; set; }
    public string Telefone { get; set; }
    public string DDDCelular { get; set; }
    public string Celular { get; set; }
    public string Chassi { get; set; }
    public string CategoriaVeiculo { get; set; }
    public string EspecificacaoVeiculo { get; set; }
    public string Placa { get; set; }
    public string Modelo { get; set; }
    /// <summary>
    /// Both closing values are non-nullable DateTime, so an unset one holds DateTime.MinValue
    /// rather than null.
    /// </summary>
    public DateTime DataEncerramento { get; set; }
    public DateTime DataHoraEncerramento { get; set; }
    /// <summary>
    /// EnvioRealizado is a string, not a bool, so any sent/not-sent test depends on its text.
    /// </summary>
    public string EnvioRealizado { get; set; }
}

public class RennotiaDadosVeiculosMbcvModel {
    public string Chassi { get; set; }
    public int Contato { get; set; }
    /// <summary>
    /// NotaFiscal is a long, while NumeroNotaVendaDireta below is an int, so the two invoice
    /// numbers have different ranges.
    /// </summary>
    public long NotaFiscal { get; set; }

    public string SerieNotaFiscal { get; set; }
    public string TipoTransacao { get; set; }
    public int Ordem { get; set; }
    public string Veiculo { get; set; }
    public int CodigoCliente { get; set; }
    public string NomeCliente { get; set; }
    public string TipoCliente { get; set; }
    public string TipoClienteFornecedor { get; set; }
    public string CategoriaCliente { get; set; }
    public string CpfCliente { get; set; }
    public string CgcCliente { get; set; }
    public string LogradouroEntrega { get; set; }
    public string NumeroEntrega { get; set; }
    public string ComplementoEntrega { get; set; }
    public string BairroEntrega { get; set; }
    public string CepEntrega { get; set; }
    public string CidadeEntrega { get; set; }
    public string UfEntrega { get; set; }
    public string EmailCasa { get; set; }
    public string EmailTrabalho { get; set; }
    public string AceitaSms { get; set; }
    public string AceitaContatoTelefone { get; set; }
    public string AceitaContatoCelular { get; set; }
    public string AceitaContatoEmailResidencial { get; set; }
    public string AceitaContatoEmailComercial { get; set; }
    public string DDDTelefone { get; set; }
    public string Telefone { get; set; }
    public string DDDCelular { get; set; }
    public string Celular { get; set; }
    public int Vendedor { get; set; }
    public string NomeVendedor { get; set; }
    public string CategoriaVeiculo { get; set; }
    public string EspecificacaoVeiculo { get; set; }
    public string Placa { get; set; }
    public string Modelo { get; set; }
    /// <summary>
    /// NovoUsado and SituacaoVeiculo are free text, and nothing here limits their values.
    /// </summary>
    public string NovoUsado { get; set; }
    public string SituacaoVeiculo { get; set; }
    public int NumeroNotaVendaDireta { get; set; }
    public string Proposta { get; set; }
    public DateTime DataNotaDeSaida { get; set; }
    public DateTime DataEntrega { get; set; }
    public string EnvioRealizado { get; set; }
}

/// <summary>
/// Contato and Providencia are nullable here, unlike the other identifiers, so a row may lack
/// either one.
/// </summary>
public class RennotiaObterRegistrosEnvioOportunidadesModel {
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long? Contato { get; set; }
    public int? Providencia { get; set; }
    public string IdLeadRennotia { get; set; }
    public string Nome { get; set; }
    /// <summary>
    /// These three dates are DateTime, while EnvioOportunidadesRequest holds its dates as strings,
    /// so a format must be chosen when copying.
    /// </summary>
    public DateTime DataImportacao { get; set; }
    public DateTime DataUltimoContato { get; set; }
    public DateTime DataEvolucao { get; set; }
    public string DescricaoOportunidade { get; set; }
    public string IdStatusOportunidade { get; set; }
    public string Status { get; set; }
}

public class EnvioOportunidadesRequest {
    [Newtonsoft.Json.JsonProperty(PropertyName = "cr093EvolucaoOportunidadeId")]
    public string Cr093EvolucaoOportunidadeId { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "cr093Name")]
    public string Cr093Name { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "cr093Atualizacao")]
    public string Cr093Atualizacao { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "cr093DataContato")]
    public string Cr093DataContato { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "cr093DataEvolucao")]
    public string Cr093DataEvolucao { get; set; }
    /// <summary>
    /// The opportunity and its status are sent as nested objects with an id and a name, not as bare
    /// ids.
    /// </summary>
    [Newtonsoft.Json.JsonProperty(PropertyName = "cr093IdOportunidade")]
    public OportunidadeModel Cr093IdOportunidade { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "cr093StatOportunidade")]
    public StatusOportunidadeEnvioModel Cr093StatOportunidade { get; set; }
}

public class OportunidadeModel {
    [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
    public string Id { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "name")]
    public string Name { get; set; }
}

public class StatusOportunidadeEnvioModel {
    [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
    public string Id { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "name")]
    public string Name { get; set; }
}

/// <summary>
/// statusCode appears both on this envelope and inside the response body. They are separate keys on
/// separate objects.
/// </summary>
public class RetornoApiEnvioOportunidades {
    [Newtonsoft.Json.JsonProperty(PropertyName = "statusCode")]
    public string StatusCode { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "processStatus")]
    public string ProcessStatus { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "response")]
    public EnvioOportunidadesResponse EnvioOportunidade { get; set; }
}

/// <summary>
/// Inherits every cr093 key, so reading the reply fills the same fields that were sent, plus
/// stateCode and statusCode.
/// </summary>
public class EnvioOportunidadesResponse : EnvioOportunidadesRequest {
    [Newtonsoft.Json.JsonProperty(PropertyName = "stateCode")]
    public string StateCode { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "statusCode")]
    public string StatusCode { get; set; }
}
