/*
 * Defines result shapes for a customer lookup and for sync exchanges, plus their child records and
 * a generic command response. The lookup result, the sync customer, the package result and the
 * command response create their lists up front, so those lists start empty instead of null. In
 * this file JsonProperty appears only once, on the package type field.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Geral;
    public class ReshopConsultaClienteResult : BaseResultModel
    {
        /// <summary>
        /// Creates all eight lists empty, so a new instance can be iterated or added to without
        /// null checks. A setter can still replace any list with null.
        /// </summary>
        public ReshopConsultaClienteResult()
        {
            Telefones = new List<TelefoneResultModel>();
            Enderecos = new List<EnderecoResultModel>();
            Redes = new List<RedeResultModel>();
            CampanhasOpcionais = new List<CampanhaOpcionalResultModel>();
            CamposCadastro = new List<CampoCadastroResultModel>();
            PontosVencer = new List<PontosVencerResultModel>();
            MensagensExibir = new List<string>();
            Finalidades = new List<FinalidadeResultModel>();
        }
        public bool Resultado { get; set; }
        public string Mensagem { get; set; }
        public string ClienteCadastrado { get; set; }
        public int Id { get; set; }
        public int CustomerInfoId { get; set; }
        public string Documento { get; set; }
        public string NumeroFidelidade { get; set; }
        public DateTime DataCriacao { get; set; }
        /// <summary>
        /// Optional dates and text use nullable types, while DataCriacao is non-nullable and reads
        /// DateTime.MinValue when unset.
        /// </summary>
        public DateTime? DataUltimaModificacao { get; set; }
        public string? Nome { get; set; }
        public string? Documento2 { get; set; }
        public DateTime? DataNascimento { get; set; }
        public Genero Sexo { get; set; }
        public DateTime? NextExpirationDate { get; set; }
        public MaritalState EstadoCivil { get; set; }
        public string? Profissao { get; set; }
        /// <summary>
        /// Balances and point values are float?, so null marks a value that was not sent, distinct
        /// from 0.
        /// </summary>
        public float? SaldoAtual { get; set; }
        public float? SaldoEmProcessamento { get; set; }
        public float? SaldoMonetarioEmProcessamento { get; set; }
        public bool Fidelizado { get; set; }
        public int IdPrograma { get; set; }
        public string? NomeProgramaFidelidade { get; set; }
        public bool OcultaMensagemFidelidade { get; set; }
        public bool EnviaCadastroVendedor { get; set; }
        public bool RateioDescontoVitrine { get; set; }
        public string? CategoriaFidelidade { get; set; }
        public string? CategoriaCliente { get; set; }
        public float? ValorMinimoCompra { get; set; }
        public bool PontuacaoPorVenda { get; set; }
        public DateTime? DataAdesao { get; set; }
        public bool ResgateDesconto { get; set; }
        public bool ResgateProduto { get; set; }
        public bool ResgateCreditoDesconto { get; set; }
        public float? ValorPonto { get; set; }
        public float? SaldoMinimoPontos { get; set; }
        public bool PermiteCredito { get; set; }
        public bool PermiteResgate { get; set; }
        public bool PermiteResgateProduto { get; set; }
        public bool SenhaNoResgate { get; set; }
        public bool SenhaNoCredito { get; set; }
        public float? ValorLimiteDesconto { get; set; }
        public bool CadastroAlterado { get; set; }
        public bool PossuiApp { get; set; }
        public bool SmsToken { get; set; }
        public bool PossuiCampanhaRemarcacao { get; set; }
        public bool SugereResgateFinalidade { get; set; }
        public float? SaldoCredito { get; set; }
        public bool PermiteResgateValeCredito { get; set; }
        public string? WebserviceSaldoTroca { get; set; }
        public string Nsu { get; set; }
        public bool GiftBloqueioResgate { get; set; }

        public List<TelefoneResultModel> Telefones { get; set; }
        public List<EnderecoResultModel> Enderecos { get; set; }
        public List<RedeResultModel> Redes { get; set; }
        public List<CampanhaOpcionalResultModel> CampanhasOpcionais { get; set; }
        public List<CampoCadastroResultModel> CamposCadastro { get; set; }
        public List<PontosVencerResultModel> PontosVencer { get; set; }
        public List<string> MensagensExibir { get; set; }
        public List<FinalidadeResultModel> Finalidades { get; set; }
    }

    /// <summary>
    /// Holds one batch of points with its expiry date. The point count is required, while the date
    /// and value are optional.
    /// </summary>
    public class PontosVencerResultModel
    {
        public DateTime? DataVencimento { get; set; }
        public int Pontos { get; set; }
        public float? Valor { get; set; }
    }

    /// <summary>
    /// Describes one registration field tied to a campaign, with a data type code and length limits
    /// from TamMinimo to TamMaximo.
    /// </summary>
    public class CampoCadastroResultModel : BaseResultModel
    {
        public int IdCampanha { get; set; }
        public int IdCampo { get; set; }
        public string Titulo { get; set; }
        public int TipoDado { get; set; }
        public int TamMinimo { get; set; }
        public int TamMaximo { get; set; }
    }

    /// <summary>
    /// Holds one Rede entry: its kind from RedesResultEnum, an address string and a communication
    /// opt-in flag. SyncPackageClienteResultModel reuses this type for its Redes list.
    /// </summary>
    public class RedeResultModel : BaseResultModel
    {
        public int Id { get; set; }
        public RedesResultEnum TipoRede { get; set; }
        public string Endereco { get; set; }
        public bool AceitaComunicacao { get; set; }
    }
    
    /// <summary>
    /// Holds a purpose option with a code, a description and a Permitido flag.
    /// FinalidadesSyncPackageModel extends it with an Id.
    /// </summary>
    public class FinalidadeResultModel
    {
        public string Codigo { get; set; }

        public string Descricao { get; set; }

        public bool Permitido { get; set; }
    }
    /// <summary>
    /// Reports the outcome of a sync file for one CargaId, with a message id, a success flag and
    /// text.
    /// </summary>
    public class ReshopSyncFileResult
    {
        public int CargaId { get; set; }
        public string MessageId { get; set; }
        public bool Result { get; set; }
        public string Message { get; set; }
    }
    public class BlobTesteJson
    {
        public string Prop { get; set; }
    }
    public class ReshopPackageResultModel
    {
        public int Id { get; set; }

        /// <summary>
        /// Maps the JSON key Type onto the Portuguese-named Tipo.
        /// </summary>
        [JsonProperty("Type")]
        public int Tipo { get; set; }

        public string Url { get; set; }
    }

    /// <summary>
    /// Holds the result of a package sync for one ClientId, with a message and flags for success
    /// and exception.
    /// </summary>
    public class ReshopSyncPackageResult
    {
        public string ClientId { get; set; }

        public string Message { get; set; }

        public bool Result { get; set; }

        public bool IsException { get; set; }

        /// <summary>
        /// Initialized to an empty list, so a new instance has no packages rather than null.
        /// </summary>
        public List<ReshopPackageResultModel> Packages { get; set; } = new();
    }
    

    /// <summary>
    /// Wraps the customers of a sync package. Clientes has no initializer, so it is null until
    /// assigned.
    /// </summary>
    public class ReshopSyncPackageClienteResultModel
    {
        public List<SyncPackageClienteResultModel> Clientes { get; set; }
    }

/// <summary>
/// Holds one custom field entry with an Id and optional field, product and value strings.
/// </summary>
public class CamposCustomizadosModel
{
public string? Campo { get; set; }
public int Id { get; set; }
public string? Produto { get; set; }
public string? Valor { get; set; }
}

    public class FinalidadesSyncPackageModel : FinalidadeResultModel
    {
        public int Id { get; set; }
    }

/// <summary>
/// Describes a customer as delivered in a sync package, with optional name, documents, category and
/// birth date, plus address, purpose, phone and Rede lists.
/// </summary>
public class SyncPackageClienteResultModel
{
    /// <summary>
    /// Starts all four lists empty, so they can be iterated before any data is assigned.
    /// </summary>
    public SyncPackageClienteResultModel()
    {
        Enderecos = new List<EnderecoSyncPackgeModel>();

        Finalidades = new List<FinalidadesSyncPackageModel>();

        Telefones = new List<TelefoneSyncPackageModel>();

        Redes = new List<RedeResultModel>();
    }

    public int Id { get; set; }
    public string? Nome { get; set; }
    /// <summary>
    /// Anonimizado and Excluido are bool?, so null means the flag was not sent, which is distinct
    /// from false.
    /// </summary>
    public bool? Anonimizado { get; set; }
    public bool? Excluido { get; set; }
    public string? Categoria { get; set; }
    public DateTime? DataNascimento { get; set; }
    public string? Documento { get; set; }
    public string? Documento2 { get; set; }
    public List<EnderecoSyncPackgeModel> Enderecos { get; set; }
    public List<FinalidadesSyncPackageModel> Finalidades { get; set; }
    public Genero Sexo { get; set; }
    public List<TelefoneSyncPackageModel> Telefones { get; set; }
    public List<RedeResultModel> Redes { get; set; }
}
/// <summary>
/// Holds a generic command response: an integer Erro code and a list of messages.
/// </summary>
public class RespostaComandoResult
{
    public int Erro { get; set; }

    public List<string> Mensagens { get; set; }

    /// <summary>
    /// Creates Mensagens empty, so messages can be added right away without a null check.
    /// </summary>
    public RespostaComandoResult()
    {
        Mensagens = new();
    }
}
