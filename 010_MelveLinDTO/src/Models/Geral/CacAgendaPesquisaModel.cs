using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral;

/// <summary>
/// Key fields that identify one survey schedule. Each range caps the digit count of its column, so
/// 1000 for AgendaPesquisa fails validation rather than reaching the database.
/// </summary>
public class CacAgendaPesquisaBaseModel
{
    /// <summary>
    /// Código da empresa
    /// </summary>
    [Required] [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    /// <summary>
    /// Código da revenda
    /// </summary>
    [Required] [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")]
    public int Revenda { get; set; }

    /// <summary>
    /// Código da agenda pesquisa
    /// </summary>
    [Required] [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
    [Column("AGENDA_PESQUISA")]
    public int AgendaPesquisa { get; set; }
}

/// <summary>
/// Full survey schedule row. Each property maps to the column named in its Column attribute, and
/// MaxLength mirrors that column's width.
/// </summary>
public class CacAgendaPesquisaModel : CacAgendaPesquisaBaseModel
{
    /// <summary>
    /// Define o tipo da pesquisa. Por exemplo: Post Sale, Follow Up e etc
    /// </summary>
    [Column("TIPO_PESQUISA")]
    [Required]
    public int TipoPesquisa { get; set; }

    /// <summary>
    /// Número de horas
    /// </summary>
    [Column("NRO_HORAS")]
    [Required]
    public int NroHoras { get; set; }

    /// <summary>
    /// Descrição da agenda de pesquisa
    /// </summary>
    [Column("DES_AGENDA_PESQUISA")]
    [Required]
    [MaxLength(100)]
    public string DesAgendaPesquisa { get; set; }

    /// <summary>
    /// Marca quando gera contato para cliente Pessoa Física
    /// </summary>
    [Column("GERAR_CONTATO_PF")]
    public char? GerarContatoPF { get; set; }

    /// <summary>
    /// Marca quando gera contato para cliente Pessoa Jurídica
    /// </summary>
    [Column("GERAR_CONTATO_PJ")]
    public char? GerarContatoPJ { get; set; }

    /// <summary>
    /// Marca quando gera contato para cliente Outros
    /// </summary>
    [Column("GERAR_CONTATO_O")]
    public char? GerarContatoO { get; set; }

    /// <summary>
    /// Marca quando gera contato para cliente Externo
    /// </summary>
    [Column("GERAR_CONTATO_EXT")]
    public char? GerarContatoEXT { get; set; }

    /// <summary>
    /// Marca quando gera contato para cliente Revenda
    /// </summary>
    [Column("GERAR_CONTATO_REV")]
    public char? GerarContatoREV { get; set; }

    /// <summary>
    /// Marca quando gera contato para cliente Garantia
    /// </summary>
    [Column("GERAR_CONTATO_GAR")]
    public char? GerarContatoGAR { get; set; }

    /// <summary>
    /// Define o tipo de veículo
    /// V -> Veículo Próprio C -> Todos os veículos do cadastro
    /// </summary>
    [Column("TIPO_VEICULO")]
    public char? TipoVeiculo { get; set; }

    /// <summary>
    /// Define a forma de contato
    /// </summary>
    [Column("FORMA_CONTATO")]
    public int? FormaContato { get; set; }

    /// <summary>
    /// Define o tipo de contato
    /// </summary>
    [Column("TIPO_CONTATO")]
    public long? TipoContato { get; set; }

    /// <summary>
    /// Define o sub tipo de contato
    /// </summary>
    [Column("SUB_TIPO_CONTATO")]
    public long? SubTipoContato { get; set; }

    /// <summary>
    /// Define a origem de tráfego
    /// </summary>
    [Column("ORIGEM_TRAFEGO")]
    public int? OrigemTrafego { get; set; }

    /// <summary>
    /// Define os tipos de serviço
    /// </summary>
    [Column("TIPO_SERVICO")]
    [MaxLength(100)]
    public string TipoServico { get; set; }

    /// <summary>
    /// Define a situação da agenda de pesquisa
    /// </summary>
    [Column("SITUACAO")]
    public char? Situacao { get; set; }

    /// <summary>
    /// Define o departamento que a agenda de pesquisa irá ser executada
    /// </summary>
    [Column("DEPARTAMENTO")]
    [MaxLength(50)]
    public string Departamento { get; set; }

    /// <summary>
    /// Define o tipo de tempo
    /// </summary>
    [Column("TIPO_TEMPO")]
    public char? TipoTempo { get; set; }

    /// <summary>
    /// Define o tipo de encaminhamento do registro após o usuário finalizar a pesquisa. Para onde é direcionado o registro ?
    /// </summary>
    [Column("TIPO_ENCAMINHAMENTO")]
    public char? TipoEncaminhamento { get; set; }

    /// <summary>
    /// Define qual questionário será exibido para o usuário responder
    /// </summary>
    [Column("QUESTIONARIO")]
    public long? Questionario { get; set; }

    /// <summary>
    /// Define o usuário que irá enviar o contato
    /// </summary>
    [Column("USUARIO_ENVIO")]
    [MaxLength(200)]
    public string UsuarioEnvio { get; set; }

    /// <summary>
    /// Marca quando deve marcar contato de resgate
    /// </summary>
    [Column("MARCAR_CONTATO_RESGATE")]
    public char? MarcarContatoResgate { get; set; }

    /// <summary>
    /// Marca quando gera contato interno
    /// </summary>
    [Column("GERAR_CONTATO_INT")]
    public char? GerarContatoInt { get; set; }

    /// <summary>
    /// Define a categoria da OS que irá gerar contato
    /// </summary>
    [Column("TIPO_CATEGORIA_OS")]
    [MaxLength(200)]
    public string TipoCategoriaOS { get; set; }

    /// <summary>
    /// Define o intervalo de contatos a partir da decisão final
    /// </summary>
    [Column("INTERVALO_BRIRAZO_PESQUISA")]
    public int? IntervaloBrirazoPesquisa { get; set; }

    /// <summary>
    /// Informa a empresa de destino
    /// </summary>
    [Column("EMPRESA_DESTINO")]
    public int? EmpresaDestino { get; set; }

    /// <summary>
    /// Informa a revenda de destino
    /// </summary>
    [Column("REVENDA_DESTINO")]
    public int? RevendaDestino { get; set; }

    /// <summary>
    /// Informa o departamento de origem
    /// </summary>
    [Column("DEPARTAMENTO_ORIGEM")]
    [MaxLength(200)]
    public string DepartamentoOrigem { get; set; }

    /// <summary>
    /// Tipo de Resultado (S= Sucesso, F=Falha, R=Resgate)
    /// </summary>
    [Column("TIPO_RESULTADO")]
    public char? TipoResultado { get; set; }

    /// <summary>
    /// Marca do veículo
    /// </summary>
    [Column("MARCA_VEI")]
    [MaxLength(500)]
    public string MarcaVei { get; set; }

    /// <summary>
    /// Família do veículo
    /// </summary>
    [Column("FAMILIA_VEI")]
    [MaxLength(500)]
    public string FamiliaVei { get; set; }

    /// <summary>
    /// Modelo do veículo (Agrupador)
    /// </summary>
    [Column("MODELO_VEI")]
    [MaxLength(4000)]
    public string ModeloVei { get; set; }

    /// <summary>
    /// Ano de fabricação inicial
    /// </summary>
    [Column("ANO_FAB_INICIAL")]
    public int? AnoFabInicial { get; set; }

    /// <summary>
    /// Ano de fabricação final
    /// </summary>
    [Column("ANO_FAB_FINAL")]
    public int? AnoFabFinal { get; set; }

    /// <summary>
    /// Guarda o título da mensagem
    /// </summary>
    [Column("TITULO_MENSAGEM")]
    [MaxLength(50)]
    public string TituloMensagem { get; set; }

    /// <summary>
    /// Guarda o texto da mensagem
    /// </summary>
    [Column("TEXTO_MENSAGEM")]
    [MaxLength(1000)]
    public string TextoMensagem { get; set; }

    /// <summary>
    /// Arquivo de log dos envios diários
    /// </summary>
    [Column("ARQ_LOG_DIARIO")]
    [MaxLength(20)]
    public string ArqLogDiario { get; set; }

    /// <summary>
    /// Arquivo de log dos envios mensais
    /// </summary>
    [Column("ARQ_LOG_MENSAL")]
    [MaxLength(20)]
    public string ArqLogMensal { get; set; }

    /// <summary>
    /// Marca se todos os contatos serão centralizados
    /// </summary>
    [Column("CENTRALIZAR_CONTATOS")]
    public char? CentralizarContatos { get; set; }

    /// <summary>
    /// Parâmetro de iniciativa
    /// </summary>
    [Column("INICIATIVA")]
    public char? Iniciativa { get; set; }

    /// <summary>
    /// Parâmetro para fonte pagadora
    /// </summary>
    [Column("FONTE_PAGADORA")]
    [MaxLength(80)]
    public string FontePagadora { get; set; }

    /// <summary>
    /// Marca quando gera contato para cliente/veículo prospect
    /// </summary>
    [Column("GERAR_CONTATO_PROSPECT")]
    public char? GerarContatoProspect { get; set; }

    /// <summary>
    /// Marca quando pesquisa será somente para OS encerrada
    /// </summary>
    [Column("SOMENTE_OS_ENCERRADA")]
    public char? SomenteOsEncerrada { get; set; }
}

/// <summary>
/// Carries both the new key and the key the row had before, so an update can find the row by the
/// old key and also change the key fields.
/// </summary>
public class CacAgendaPesquisaUpdateModel : CacAgendaPesquisaModel
{
    /// <summary>
    /// Filled from the identifying record, never from the new data, so the row is looked up by the
    /// key it held before the edit.
    /// </summary>
    public int OriginalEmpresa { get; set; }
    public int OriginalRevenda { get; set; }
    public int OriginalAgendaPesquisa { get; set; }

    /// <summary>
    /// Copies every field of the new data one by one. A property added to CacAgendaPesquisaModel
    /// must also be added here, or updates will send it with its default value.
    /// </summary>
    public CacAgendaPesquisaUpdateModel(CacAgendaPesquisaModel registroBase,
        CacAgendaPesquisaBaseModel registroOriginal)
    {
        // Original and new key are set in pairs. When both records hold the same key, the update
        // leaves the key unchanged.
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;

        OriginalRevenda = registroOriginal.Revenda;
        Revenda = registroBase.Revenda;

        OriginalAgendaPesquisa = registroOriginal.AgendaPesquisa;
        AgendaPesquisa = registroBase.AgendaPesquisa;

        // The fields below come only from the new data; the identifying record supplies nothing
        // but the three key fields.
        TipoPesquisa = registroBase.TipoPesquisa;
        NroHoras = registroBase.NroHoras;
        DesAgendaPesquisa = registroBase.DesAgendaPesquisa;
        GerarContatoPF = registroBase.GerarContatoPF;
        GerarContatoPJ = registroBase.GerarContatoPJ;
        GerarContatoO = registroBase.GerarContatoO;
        GerarContatoEXT = registroBase.GerarContatoEXT;
        GerarContatoREV = registroBase.GerarContatoREV;
        GerarContatoGAR = registroBase.GerarContatoGAR;
        TipoVeiculo = registroBase.TipoVeiculo;
        FormaContato = registroBase.FormaContato;
        TipoContato = registroBase.TipoContato;
        SubTipoContato = registroBase.SubTipoContato;
        OrigemTrafego = registroBase.OrigemTrafego;
        TipoServico = registroBase.TipoServico;
        Situacao = registroBase.Situacao;
        Departamento = registroBase.Departamento;
        TipoTempo = registroBase.TipoTempo;
        TipoEncaminhamento = registroBase.TipoEncaminhamento;
        Questionario = registroBase.Questionario;
        UsuarioEnvio = registroBase.UsuarioEnvio;
        MarcarContatoResgate = registroBase.MarcarContatoResgate;
        GerarContatoInt = registroBase.GerarContatoInt;
        TipoCategoriaOS = registroBase.TipoCategoriaOS;
        IntervaloBrirazoPesquisa = registroBase.IntervaloBrirazoPesquisa;
        EmpresaDestino = registroBase.EmpresaDestino;
        RevendaDestino = registroBase.RevendaDestino;
        DepartamentoOrigem = registroBase.DepartamentoOrigem;
        TipoResultado = registroBase.TipoResultado;
        MarcaVei = registroBase.MarcaVei;
        FamiliaVei = registroBase.FamiliaVei;
        ModeloVei = registroBase.ModeloVei;
        AnoFabInicial = registroBase.AnoFabInicial;
        AnoFabFinal = registroBase.AnoFabFinal;
        TituloMensagem = registroBase.TituloMensagem;
        TextoMensagem = registroBase.TextoMensagem;
        ArqLogDiario = registroBase.ArqLogDiario;
        ArqLogMensal = registroBase.ArqLogMensal;
        CentralizarContatos = registroBase.CentralizarContatos;
        Iniciativa = registroBase.Iniciativa;
        FontePagadora = registroBase.FontePagadora;
        GerarContatoProspect = registroBase.GerarContatoProspect;
        SomenteOsEncerrada = registroBase.SomenteOsEncerrada;
    }
}

/// <summary>
/// Request body for an update: the new values plus the key of the row to change, which are the two
/// arguments of the CacAgendaPesquisaUpdateModel constructor.
/// </summary>
public class CacAgendaPesquisaEstruturaUpdateModel
{
    public CacAgendaPesquisaModel NovosDadosRegistro { get; set; }
    public CacAgendaPesquisaBaseModel IdentificadorRegistro { get; set; }
}
