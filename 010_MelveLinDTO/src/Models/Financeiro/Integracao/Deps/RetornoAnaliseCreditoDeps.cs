/*
 * Maps one large JSON response onto typed C# objects for Newtonsoft.Json. Top-level scalars such
 * as consultante, produto, isParcial and isGrupo sit beside nested sections, each of which is its
 * own DTO with the same attribute pattern. Because every JsonProperty uses
 * NullValueHandling.Ignore, serializing an instance writes only the sections that are non-null.
 * When reading, a null in the JSON leaves the property at its default rather than assigning it. No
 * logic runs here: parsing, defaults and validation all come from the serializer settings and from
 * whoever consumes the object.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps;

/// <summary>
/// The C# property name has no effect on the JSON key, because each key is fixed by PropertyName,
/// so renaming a property is safe for the wire format. Editing a PropertyName string, such as
/// "contatoPrefencial", changes which key is matched, and data under the old key is then silently
/// dropped. By Newtonsoft's default, JSON keys with no matching property are ignored. Keys that are
/// absent leave their property null, and that includes the lists, so an empty section and a missing
/// section look different to callers. Some sections come in two shapes: QuadroSocietario,
/// ContatoPrefencial and ParticipacaoEmpresa are lists, while their V2 counterparts are single
/// objects under separate keys. A consumer has to decide which of the two to read. IsParcial and
/// IsGrupo are nullable bool, so a missing flag reads as null, not false. BlocosComErros and Emails
/// are plain string lists that this class does not interpret.
/// </summary>
public class RetornoAnaliseCreditoDeps
{

    /// <summary>
    /// Campo consultante
    /// </summary>        
    [JsonProperty(PropertyName = "consultante", NullValueHandling = NullValueHandling.Ignore)]
    public string Consultante { get; set; }

    /// <summary>
    /// Campo produto
    /// </summary>    
    [JsonProperty(PropertyName = "produto", NullValueHandling = NullValueHandling.Ignore)]
    public string Produto { get; set; }

    /// <summary>
    /// Campo isParcial
    /// </summary>    
    [JsonProperty(PropertyName = "isParcial", NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsParcial { get; set; }

    /// <summary>
    /// Campo isGrupo
    /// </summary>    
    [JsonProperty(PropertyName = "isGrupo", NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsGrupo { get; set; }

    /// <summary>
    /// Campo blocosComErros
    /// </summary>    
    [JsonProperty(PropertyName = "blocosComErros", NullValueHandling = NullValueHandling.Ignore)]
    public List<string> BlocosComErros { get; set; }

    /// <summary>
    /// Campo empresa
    /// </summary>
    [JsonProperty(PropertyName = "empresa", NullValueHandling = NullValueHandling.Ignore)]
    public Empresa Empresa { get; set; }

    /// <summary>
    /// Campo quadroSocietario
    /// </summary>        
    [JsonProperty(PropertyName = "quadroSocietario", NullValueHandling = NullValueHandling.Ignore)]
    public List<QuadroSocietario> QuadroSocietario { get; set; }

    /// <summary>
    /// Campo pessoa
    /// </summary>
    [JsonProperty(PropertyName = "pessoa", NullValueHandling = NullValueHandling.Ignore)]
    public Pessoa Pessoa { get; set; }

    /// <summary>
    /// Campo vinculoEmpresa
    /// </summary>
    [JsonProperty(PropertyName = "vinculoEmpresa", NullValueHandling = NullValueHandling.Ignore)]
    public VinculoEmpresa VinculoEmpresa { get; set; }

    /// <summary>
    /// Campo contatoPrefencial
    /// </summary>
    [JsonProperty(PropertyName = "contatoPrefencial", NullValueHandling = NullValueHandling.Ignore)]
    public List<ContatoPrefencial> ContatoPrefencial { get; set; }

    /// <summary>
    /// Campo participacaoEmpresa
    /// </summary>
    [JsonProperty(PropertyName = "participacaoEmpresa", NullValueHandling = NullValueHandling.Ignore)]
    public List<ParticipacaoEmpresa> ParticipacaoEmpresa { get; set; }

    /// <summary>
    /// Campo suframa
    /// </summary>
    [JsonProperty(PropertyName = "suframa", NullValueHandling = NullValueHandling.Ignore)]
    public Suframa Suframa { get; set; }

    /// <summary>
    /// Campo sintegra
    /// </summary>
    [JsonProperty(PropertyName = "sintegra", NullValueHandling = NullValueHandling.Ignore)]
    public Sintegra Sintegra { get; set; }

    /// <summary>
    /// Campo protestos
    /// </summary>
    [JsonProperty(PropertyName = "protestos", NullValueHandling = NullValueHandling.Ignore)]
    public Protestos Protestos { get; set; }

    /// <summary>
    /// Campo emails
    /// </summary>    
    [JsonProperty(PropertyName = "emails", NullValueHandling = NullValueHandling.Ignore)]
    public List<string> Emails { get; set; }

    /// <summary>
    /// Campo outrosEnderecos
    /// </summary>        
    [JsonProperty(PropertyName = "outrosEnderecos", NullValueHandling = NullValueHandling.Ignore)]
    public List<OutrosEndereco> OutrosEnderecos { get; set; }

    /// <summary>
    /// Campo score
    /// </summary>
    [JsonProperty(PropertyName = "score", NullValueHandling = NullValueHandling.Ignore)]
    public Score Score { get; set; }

    /// <summary>
    /// Campo scoreCadastroPositivo
    /// </summary>   
    [JsonProperty(PropertyName = "scoreCadastroPositivo", NullValueHandling = NullValueHandling.Ignore)]
    public ScoreCadastroPositivo ScoreCadastroPositivo { get; set; }

    /// <summary>
    /// Campo inconsistenciasComerciais
    /// </summary>    
    [JsonProperty(PropertyName = "inconsistenciasComerciais", NullValueHandling = NullValueHandling.Ignore)]
    public InconsistenciasComerciais InconsistenciasComerciais { get; set; }

    /// <summary>
    /// Campo limiteEstimado
    /// </summary>    
    [JsonProperty(PropertyName = "limiteEstimado", NullValueHandling = NullValueHandling.Ignore)]
    public LimiteEstimado LimiteEstimado { get; set; }

    /// <summary>
    /// Campo historicoDePagamento
    /// </summary>    
    [JsonProperty(PropertyName = "historicoDePagamento", NullValueHandling = NullValueHandling.Ignore)]
    public HistoricoDePagamento HistoricoDePagamento { get; set; }

    /// <summary>
    /// Campo consultas
    /// </summary>
    [JsonProperty(PropertyName = "consultas", NullValueHandling = NullValueHandling.Ignore)]
    public Consultas Consultas { get; set; }

    /// <summary>
    /// Campo indicadores
    /// </summary>
    [JsonProperty(PropertyName = "indicadores", NullValueHandling = NullValueHandling.Ignore)]
    public Indicadores Indicadores { get; set; }

    /// <summary>
    /// Campo participacaoEmFalencia
    /// </summary>    
    [JsonProperty(PropertyName = "participacaoEmFalencia", NullValueHandling = NullValueHandling.Ignore)]
    public ParticipacaoEmFalencia ParticipacaoEmFalencia { get; set; }

    /// <summary>
    /// Campo scr
    /// </summary>
    [JsonProperty(PropertyName = "scr", NullValueHandling = NullValueHandling.Ignore)]
    public Scr Scr { get; set; }

    /// <summary>
    /// Campo smart
    /// </summary>        
    [JsonProperty(PropertyName = "smart", NullValueHandling = NullValueHandling.Ignore)]
    public Smart Smart { get; set; }

    /// <summary>
    /// Campo faturamentoPresumido
    /// </summary>
    [JsonProperty(PropertyName = "faturamentoPresumido", NullValueHandling = NullValueHandling.Ignore)]
    public FaturamentoPresumido FaturamentoPresumido { get; set; }

    /// <summary>
    /// Campo referenciaisNegocio
    /// </summary>
    [JsonProperty(PropertyName = "referenciaisNegocio", NullValueHandling = NullValueHandling.Ignore)]
    public ReferenciaisNegocio ReferenciaisNegocio { get; set; }

    /// <summary>
    /// Campo relacionamentoMercado
    /// </summary>
    [JsonProperty(PropertyName = "relacionamentoMercado", NullValueHandling = NullValueHandling.Ignore)]
    public RelacionamentoMercado RelacionamentoMercado { get; set; }

    /// <summary>
    /// Campo analiseRisco
    /// </summary>
    [JsonProperty(PropertyName = "analiseRisco", NullValueHandling = NullValueHandling.Ignore)]
    public AnaliseRisco AnaliseRisco { get; set; }

    /// <summary>
    /// Campo historicoConsultaId
    /// </summary>    
    [JsonProperty(PropertyName = "historicoConsultaId", NullValueHandling = NullValueHandling.Ignore)]
    public string HistoricoConsultaId { get; set; }

    /// <summary>
    /// Campo linkCompartilhamento
    /// </summary>    
    [JsonProperty(PropertyName = "linkCompartilhamento", NullValueHandling = NullValueHandling.Ignore)]
    public string LinkCompartilhamento { get; set; }

    /// <summary>
    /// Campo restricoesCheques
    /// </summary>    
    [JsonProperty(PropertyName = "restricoesCheques", NullValueHandling = NullValueHandling.Ignore)]
    public RestricoesCheques RestricoesCheques { get; set; }

    /// <summary>
    /// Campo pendenciasRestricoes
    /// </summary>    
    [JsonProperty(PropertyName = "pendenciasRestricoes", NullValueHandling = NullValueHandling.Ignore)]
    public PendenciasRestricoes PendenciasRestricoes { get; set; }

    /// <summary>
    /// Campo acoesCiveis
    /// </summary>    
    [JsonProperty(PropertyName = "acoesCiveis", NullValueHandling = NullValueHandling.Ignore)]
    public AcoesCiveis AcoesCiveis { get; set; }

    /// <summary>
    /// Campo falenciasRecuperacaoJudicial
    /// </summary>    
    [JsonProperty(PropertyName = "falenciasRecuperacaoJudicial", NullValueHandling = NullValueHandling.Ignore)]
    public FalenciasRecuperacaoJudicial FalenciasRecuperacaoJudicial { get; set; }

    /// <summary>
    /// Campo quadroSocietarioV2
    /// </summary>
    [JsonProperty(PropertyName = "quadroSocietarioV2", NullValueHandling = NullValueHandling.Ignore)]
    public QuadroSocietarioV2 QuadroSocietarioV2 { get; set; }

    /// <summary>
    /// Campo contatoPreferencialV2
    /// </summary>    
    [JsonProperty(PropertyName = "contatoPreferencialV2", NullValueHandling = NullValueHandling.Ignore)]
    public ContatoPreferencialV2 ContatoPreferencialV2 { get; set; }

    /// <summary>
    /// Campo participacaoEmpresaV2
    /// </summary>    
    [JsonProperty(PropertyName = "participacaoEmpresaV2", NullValueHandling = NullValueHandling.Ignore)]
    public ParticipacaoEmpresaV2 ParticipacaoEmpresaV2 { get; set; }
}
