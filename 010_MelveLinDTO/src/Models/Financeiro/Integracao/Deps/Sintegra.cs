using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps;

/// <summary>
/// State tax registration block. Every value, dates included, is a string taken as received, so no
/// date format or parsing is assumed here. Success and Message describe this block alone.
/// </summary>
public class Sintegra
{
    /// <summary>
    /// Campo success
    /// </summary>
    [JsonProperty(PropertyName = "success", NullValueHandling = NullValueHandling.Ignore)]
    public bool? Success { get; set; }

    /// <summary>
    /// Campo message
    /// </summary>
    [JsonProperty(PropertyName = "message", NullValueHandling = NullValueHandling.Ignore)]
    public string Message { get; set; }

    /// <summary>
    /// Campo cnpj
    /// </summary>
    [JsonProperty(PropertyName = "cnpj", NullValueHandling = NullValueHandling.Ignore)]
    public string Cnpj { get; set; }

    /// <summary>
    /// Campo inscricaoEstadual
    /// </summary>
    [JsonProperty(PropertyName = "inscricaoEstadual", NullValueHandling = NullValueHandling.Ignore)]
    public string InscricaoEstadual { get; set; }

    /// <summary>
    /// Campo inscricoesEstaduais
    /// </summary>
    [JsonProperty(PropertyName = "inscricoesEstaduais", NullValueHandling = NullValueHandling.Ignore)]
    public List<string> InscricoesEstaduais { get; set; }

    /// <summary>
    /// Campo razaoSocial
    /// </summary>
    [JsonProperty(PropertyName = "razaoSocial", NullValueHandling = NullValueHandling.Ignore)]
    public string RazaoSocial { get; set; }

    /// <summary>
    /// Campo nomeFantasia
    /// </summary>
    [JsonProperty(PropertyName = "nomeFantasia", NullValueHandling = NullValueHandling.Ignore)]
    public string NomeFantasia { get; set; }

    /// <summary>
    /// Campo logradouro
    /// </summary>
    [JsonProperty(PropertyName = "logradouro", NullValueHandling = NullValueHandling.Ignore)]
    public string Logradouro { get; set; }

    /// <summary>
    /// Campo numero
    /// </summary>
    [JsonProperty(PropertyName = "numero", NullValueHandling = NullValueHandling.Ignore)]
    public string Numero { get; set; }

    /// <summary>
    /// Campo complemento
    /// </summary>
    [JsonProperty(PropertyName = "complemento", NullValueHandling = NullValueHandling.Ignore)]
    public string Complemento { get; set; }

    /// <summary>
    /// Campo bairro
    /// </summary>
    [JsonProperty(PropertyName = "bairro", NullValueHandling = NullValueHandling.Ignore)]
    public string Bairro { get; set; }

    /// <summary>
    /// Campo cep
    /// </summary>
    [JsonProperty(PropertyName = "cep", NullValueHandling = NullValueHandling.Ignore)]
    public string Cep { get; set; }

    /// <summary>
    /// Campo cidade
    /// </summary>
    [JsonProperty(PropertyName = "cidade", NullValueHandling = NullValueHandling.Ignore)]
    public string Cidade { get; set; }

    /// <summary>
    /// Campo estado
    /// </summary>
    [JsonProperty(PropertyName = "estado", NullValueHandling = NullValueHandling.Ignore)]
    public string Estado { get; set; }

    /// <summary>
    /// Campo telefone
    /// </summary>
    [JsonProperty(PropertyName = "telefone", NullValueHandling = NullValueHandling.Ignore)]
    public string Telefone { get; set; }

    /// <summary>
    /// Campo enderecoEletronico
    /// </summary>
    [JsonProperty(PropertyName = "enderecoEletronico", NullValueHandling = NullValueHandling.Ignore)]
    public string EnderecoEletronico { get; set; }

    /// <summary>
    /// Campo observacao
    /// </summary>
    [JsonProperty(PropertyName = "observacao", NullValueHandling = NullValueHandling.Ignore)]
    public string Observacao { get; set; }

    /// <summary>
    /// Campo operacaoNFe
    /// </summary>
    [JsonProperty(PropertyName = "operacaoNFe", NullValueHandling = NullValueHandling.Ignore)]
    public string OperacaoNFe { get; set; }

    /// <summary>
    /// Campo atividadeEconomica
    /// </summary>
    [JsonProperty(PropertyName = "atividadeEconomica", NullValueHandling = NullValueHandling.Ignore)]
    public string AtividadeEconomica { get; set; }

    /// <summary>
    /// Campo cnae
    /// </summary>
    [JsonProperty(PropertyName = "cnae", NullValueHandling = NullValueHandling.Ignore)]
    public string Cnae { get; set; }

    /// <summary>
    /// Campo cae
    /// </summary>
    [JsonProperty(PropertyName = "cae", NullValueHandling = NullValueHandling.Ignore)]
    public string Cae { get; set; }

    /// <summary>
    /// Campo dataCredenciamentoNFE
    /// </summary>
    [JsonProperty(PropertyName = "dataCredenciamentoNFE", NullValueHandling = NullValueHandling.Ignore)]
    public string DataCredenciamentoNFE { get; set; }

    /// <summary>
    /// Campo obrigatoriedadeNFE
    /// </summary>
    [JsonProperty(PropertyName = "obrigatoriedadeNFE", NullValueHandling = NullValueHandling.Ignore)]
    public string ObrigatoriedadeNFE { get; set; }

    /// <summary>
    /// Campo dataInicioObrigatoriedadeNFE
    /// </summary>
    [JsonProperty(PropertyName = "dataInicioObrigatoriedadeNFE", NullValueHandling = NullValueHandling.Ignore)]
    public string DataInicioObrigatoriedadeNFE { get; set; }

    /// <summary>
    /// Campo usuarioPed
    /// </summary>
    [JsonProperty(PropertyName = "usuarioPed", NullValueHandling = NullValueHandling.Ignore)]
    public string UsuarioPed { get; set; }

    /// <summary>
    /// Campo dataPed
    /// </summary>
    [JsonProperty(PropertyName = "dataPed", NullValueHandling = NullValueHandling.Ignore)]
    public string DataPed { get; set; }

    /// <summary>
    /// Campo credenciamentoNFE
    /// </summary>
    [JsonProperty(PropertyName = "credenciamentoNFE", NullValueHandling = NullValueHandling.Ignore)]
    public string CredenciamentoNFE { get; set; }

    /// <summary>
    /// Campo superSimples
    /// </summary>
    [JsonProperty(PropertyName = "superSimples", NullValueHandling = NullValueHandling.Ignore)]
    public string SuperSimples { get; set; }

    /// <summary>
    /// Campo regimeApuracao
    /// </summary>
    [JsonProperty(PropertyName = "regimeApuracao", NullValueHandling = NullValueHandling.Ignore)]
    public string RegimeApuracao { get; set; }

    /// <summary>
    /// Campo credenciamento
    /// </summary>
    [JsonProperty(PropertyName = "credenciamento", NullValueHandling = NullValueHandling.Ignore)]
    public string Credenciamento { get; set; }

    /// <summary>
    /// Campo regimePagamento
    /// </summary>
    [JsonProperty(PropertyName = "regimePagamento", NullValueHandling = NullValueHandling.Ignore)]
    public string RegimePagamento { get; set; }

    /// <summary>
    /// Campo delegaciaFazendaria
    /// </summary>
    [JsonProperty(PropertyName = "delegaciaFazendaria", NullValueHandling = NullValueHandling.Ignore)]
    public string DelegaciaFazendaria { get; set; }

    /// <summary>
    /// Campo naturezaJuridica
    /// </summary>
    [JsonProperty(PropertyName = "naturezaJuridica", NullValueHandling = NullValueHandling.Ignore)]
    public string NaturezaJuridica { get; set; }

    /// <summary>
    /// Campo motivoInclusao
    /// </summary>
    [JsonProperty(PropertyName = "motivoInclusao", NullValueHandling = NullValueHandling.Ignore)]
    public string MotivoInclusao { get; set; }

    /// <summary>
    /// Campo dataBaixa
    /// </summary>
    [JsonProperty(PropertyName = "dataBaixa", NullValueHandling = NullValueHandling.Ignore)]
    public string DataBaixa { get; set; }

    /// <summary>
    /// Campo motivoBaixa
    /// </summary>
    [JsonProperty(PropertyName = "motivoBaixa", NullValueHandling = NullValueHandling.Ignore)]
    public string MotivoBaixa { get; set; }

    /// <summary>
    /// Campo situacaoCadastral
    /// </summary>
    [JsonProperty(PropertyName = "situacaoCadastral", NullValueHandling = NullValueHandling.Ignore)]
    public string SituacaoCadastral { get; set; }

    /// <summary>
    /// Campo dataSituacaoCadastral
    /// </summary>
    [JsonProperty(PropertyName = "dataSituacaoCadastral", NullValueHandling = NullValueHandling.Ignore)]
    public string DataSituacaoCadastral { get; set; }

    /// <summary>
    /// Campo dataInscricaoEstadual
    /// </summary>
    [JsonProperty(PropertyName = "dataInscricaoEstadual", NullValueHandling = NullValueHandling.Ignore)]
    public string DataInscricaoEstadual { get; set; }

    /// <summary>
    /// Campo dataConsulta
    /// </summary>
    [JsonProperty(PropertyName = "dataConsulta", NullValueHandling = NullValueHandling.Ignore)]
    public string DataConsulta { get; set; }

    /// <summary>
    /// Campo numeroConsulta
    /// </summary>
    [JsonProperty(PropertyName = "numeroConsulta", NullValueHandling = NullValueHandling.Ignore)]
    public string NumeroConsulta { get; set; }
}
