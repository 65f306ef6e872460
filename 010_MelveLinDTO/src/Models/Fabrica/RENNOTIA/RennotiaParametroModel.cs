/*
 * Describes one record of integration settings, each property tied to a database column by its
 * Column attribute and bounded by DataAnnotations rules that apply only when something runs
 * validation over the object. Numeric codes are ints capped by Range to a number of decimal
 * digits. Text values are capped in characters by MaxLength. Single-character options are char,
 * and they are char? where the column may hold null. The class only carries data: values come in
 * from whatever loads a row or binds input, and leave under the same column names. A full record
 * is these properties plus whatever RennotiaParametroBaseModel declares.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Every member is an auto-property with no logic, so the attributes are the only rules the
    /// type keeps. Binding goes by the Column string, not the property name. Renaming a property
    /// keeps the mapping, but editing a Column string changes which column is read and written.
    /// </summary>
    public class RennotiaParametroModel : RennotiaParametroBaseModel
    {
        /// <summary>
        /// Range bounds are inclusive: 9999 passes, while 10000 and -1 fail with the given message.
        /// A non-nullable int always has a value, so Required never rejects it. An unset value is
        /// 0, which Range(0, 9999) accepts.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("CODIGO_EMPRESA")]
        public int CodigoEmpresa { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("CODIGO_LOCAL")]
        public int CodigoLocal { get; set; }

        /// <summary>
        /// Required on a string rejects null, an empty string and, by default, whitespace-only
        /// text. MaxLength is checked separately, so 21 characters fail even when Required passes.
        /// MaxLength reports the error and does not truncate the value.
        /// </summary>
        [Required]
        [MaxLength(20)]
        [Column("CONTA_CONCESSAO")]
        public string ContaConcessao { get; set; }

        /// <summary>
        /// Six digits: 999999 is the largest accepted value and 1000000 fails. The negative lower
        /// limit is 0, as in every Range here.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("NUMERO_CIG")]
        public int NumeroCig { get; set; }

        [Required]
        [MaxLength(3)]
        [Column("PREFIXO_ARQUIVO")]
        public string PrefixoArquivo { get; set; }

        /// <summary>
        /// Accepts 0 through 99999, so 100000 fails validation. Nothing in this type wraps or
        /// resets the value at the limit.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("CONTADOR_ARQUIVO")]
        public int ContadorArquivo { get; set; }

        /// <summary>
        /// The three directory fields each allow at most 30 characters. A longer path is rejected
        /// as a whole, not shortened.
        /// </summary>
        [Required]
        [MaxLength(30)]
        [Column("DIR_ARQ_SAIDA")]
        public string DirArqSaida { get; set; }

        [Required]
        [MaxLength(30)]
        [Column("DIR_ARQ_SAIDA_GARANTIA")]
        public string DirArqSaidaGarantia { get; set; }

        [Required]
        [MaxLength(30)]
        [Column("DIR_ARQ_ENTRADA")]
        public string DirArqEntrada { get; set; }

        [Required]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_REC_ITEM")]
        public string TipoTransacaoRecItem { get; set; }

        /// <summary>
        /// Only 0 through 99 pass. The nullable ViaTransportePedido further down has no Range at
        /// all.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("VIA_TRANSPORTE")]
        public int ViaTransporte { get; set; }

        /// <summary>
        /// The eight-digit cap of 99999999 is far below int.MaxValue (2147483647), so any value
        /// that passes fits the int without overflow.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("FORNECEDOR")]
        public int Fornecedor { get; set; }

        /// <summary>
        /// As a value type, a char defaults to '\0', which Required does not reject. No attribute
        /// restricts which character is stored, so any single character passes validation.
        /// </summary>
        [Required]
        [Column("CONSIDERAR_PREFIXO_ITEM")]
        public char ConsiderarPrefixoItem { get; set; }

        /// <summary>
        /// Five digits: 99999 passes and 100000 fails.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("CODIGO_TRIBUTACAO_SERVICO")]
        public int CodigoTributacaoServico { get; set; }

        [Required]
        [Column("ACRESCIMO_DESCONTO")]
        public char AcrescimoDesconto { get; set; }

        [Required]
        [MaxLength(5)]
        [Column("CODIGO_MUNICIPAL")]
        public string CodigoMunicipal { get; set; }

        /// <summary>
        /// Being char?, this can be null. Unlike the Required char properties, it carries no
        /// validation at all.
        /// </summary>
        [Column("OPC_HRS_TRABALHADAS")]
        public char? OpcHrsTrabalhadas { get; set; }

        /// <summary>
        /// Not Required, so null passes; MaxLength only counts characters when a value is present.
        /// Fifteen characters fit the longest dotted four-part address, such as 255.255.255.255.
        /// </summary>
        [MaxLength(15)]
        [Column("IP_CONEXAO_V2500")]
        public string IpConexaoV2500 { get; set; }

        [MaxLength(20)]
        [Column("ALIAS_CONEXAO_V2500")]
        public string AliasConexaoV2500 { get; set; }

        [MaxLength(2)]
        [Column("RECURSO_1_PADRAO")]
        public string Recurso1Padrao { get; set; }

        /// <summary>
        /// The three supplier codes share the same eight-digit Range as Fornecedor. Each is checked
        /// on its own.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("FORNECEDOR_JUIZ_DE_FORA")]
        public int FornecedorJuizDeFora { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("FORNECEDOR_CAMPINAS")]
        public int FornecedorCampinas { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("FORNECEDOR_SAO_BERNARDO")]
        public int FornecedorSaoBernardo { get; set; }

        [Required]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_ESC_GAR")]
        public string TipoTransacaoEscGar { get; set; }

        [MaxLength(5)]
        [Column("CODIGO_CONCESSAO_VEGA")]
        public string CodigoConcessaoVega { get; set; }

        /// <summary>
        /// A nullable int with no Range accepts null and any int, negatives included. The same
        /// holds for every int? property below.
        /// </summary>
        [Column("CONTADOR_ARQUIVO_VEGA")]
        public int? ContadorArquivoVega { get; set; }

        [MaxLength(8)]
        [Column("CONTA_REVISOR")]
        public string ContaRevisor { get; set; }

        [Column("CLIENTE_PEDIDO")]
        public int? ClientePedido { get; set; }

        [Column("VIA_TRANSPORTE_PEDIDO")]
        public int? ViaTransportePedido { get; set; }

        [Column("OBSERVACAO_PADRAO_PEDIDO")]
        public int? ObservacaoPadraoPedido { get; set; }

        [Column("CONDICAO_PEDIDO")]
        public int? CondicaoPedido { get; set; }

        /// <summary>
        /// DateTime? properties carry no attribute beyond the column name, so null and any date
        /// pass.
        /// </summary>
        [Column("DATA_ULTIMA_GERACAO_VEGA")]
        public DateTime? DataUltimaGeracaoVega { get; set; }

        [Column("UTILIZA_XENTRY")]
        public char? UtilizaXentry { get; set; }

        [Column("TEMPO_VERIFICACAO")]
        public int? TempoVerificacao { get; set; }

        [MaxLength(5)]
        [Column("TIPO_OS_ITENS")]
        public string TipoOsItens { get; set; }

        [MaxLength(5)]
        [Column("TIPO_OS_SMEASURE")]
        public string TipoOsSmeasure { get; set; }

        [Column("ENVIA_PRECOS")]
        public char? EnviaPrecos { get; set; }

        [Column("ENVIA_DADOS_CLIENTE")]
        public char? EnviaDadosCliente { get; set; }

        [MaxLength(100)]
        [Column("URL_PORTAL_XENTRY")]
        public string UrlPortalXentry { get; set; }

        /// <summary>
        /// This and GravarLogPortalClientes are the Required chars in the portal group, while the
        /// other portal options are nullable. They default to '\0' when not set.
        /// </summary>
        [Required]
        [Column("UTILIZA_PORTAL_CLIENTES")]
        public char UtilizaPortalClientes { get; set; }

        [MaxLength(200)]
        [Column("URL_PORTAL_CLIENTES")]
        public string UrlPortalClientes { get; set; }

        /// <summary>
        /// The Column string is what binds this property, so it must keep its exact spelling to
        /// match the column.
        /// </summary>
        [Column("INTEVALO_ENVIO_PORTAL_CLIENTES")]
        public int? IntevaloEnvioPortalClientes { get; set; }

        [MaxLength(200)]
        [Column("TIPO_SERVICO_PORTAL_CLIENTES")]
        public string TipoServicoPortalClientes { get; set; }

        [Column("DTA_INICIO_PORTAL_CLIENTES")]
        public DateTime? DtaInicioPortalClientes { get; set; }

        [Required]
        [Column("GRAVAR_LOG_PORTAL_CLIENTES")]
        public char GravarLogPortalClientes { get; set; }

        [MaxLength(200)]
        [Column("CATEGORIA_CLI_PORTAL_CLIENTES")]
        public string CategoriaCliPortalClientes { get; set; }

        /// <summary>
        /// The token may hold up to 1000 characters. Longer text fails validation instead of being
        /// cut.
        /// </summary>
        [MaxLength(1000)]
        [Column("TOKEN_PORTAL_CLIENTES")]
        public string TokenPortalClientes { get; set; }

        [MaxLength(200)]
        [Column("CATEGORIA_OS_PORTAL_CLIENTES")]
        public string CategoriaOsPortalClientes { get; set; }

        /// <summary>
        /// The six VP_ properties share MaxLength(200) and are optional. Each is validated
        /// independently.
        /// </summary>
        [MaxLength(200)]
        [Column("VP_ESTOQ_INEXISTENTE_GRAU_AT")]
        public string VpEstoqInexistenteGrauAt { get; set; }

        [MaxLength(200)]
        [Column("VP_ESTOQ_INSUFICIENTE_GRAU_AT")]
        public string VpEstoqInsuficienteGrauAt { get; set; }

        [MaxLength(200)]
        [Column("VP_BO_FABRICA_GRAU_AT")]
        public string VpBoFabricaGrauAt { get; set; }

        [MaxLength(200)]
        [Column("VP_PRECO_SUPERIOR_GRAU_AT")]
        public string VpPrecoSuperiorGrauAt { get; set; }

        [MaxLength(200)]
        [Column("VP_RESTRICAO_CREDITO_GRAU_AT")]
        public string VpRestricaoCreditoGrauAt { get; set; }

        [MaxLength(200)]
        [Column("VP_COTACAO_GRAU_AT")]
        public string VpCotacaoGrauAt { get; set; }

        /// <summary>
        /// A Required char like the others: any single character passes, and an unset value is
        /// '\0'.
        /// </summary>
        [Required]
        [Column("CALCULO_MOBILIDADE_GRAU_AT")]
        public char CalculoMobilidadeGrauAt { get; set; }

        /// <summary>
        /// The 1000-character cap applies to the whole string. Any internal structure of the text
        /// is not checked here.
        /// </summary>
        [MaxLength(1000)]
        [Column("MEDIA_TIPO_SERVICO")]
        public string MediaTipoServico { get; set; }

        [MaxLength(1000)]
        [Column("TIPO_SERVICO_RETRABALHO")]
        public string TipoServicoRetrabalho { get; set; }

        [Column("FORNECEDOR_CAMPINAS_VANS")]
        public int? FornecedorCampinasVans { get; set; }

        [MaxLength(1000)]
        [Column("USUARIO_PERMISSAO_XENTRY")]
        public string UsuarioPermissaoXentry { get; set; }

        [MaxLength(1000)]
        [Column("MAODEOBRA_NAO_CONSIDERADA_SG")]
        public string MaodeobraNaoConsideradaSg { get; set; }

        [MaxLength(200)]
        [Column("URL_API_INTEGRACAOOS")]
        public string UrlApiIntegracaoos { get; set; }

        [Column("INTERVALO_INTEGRACAOOS")]
        public int? IntervaloIntegracaoos { get; set; }

        [Column("UTILIZA_INTEGRACAOOS")]
        public char? UtilizaIntegracaoos { get; set; }

        [MaxLength(200)]
        [Column("USUARIOS_CORREIO_INTERNO")]
        public string UsuariosCorreioInterno { get; set; }

        [Column("ATUALIZA_PRECOS_POR_EMPRESAS")]
        public char? AtualizaPrecosPorEmpresas { get; set; }

        [Column("DET_ORIGEM_PELO_CST")]
        public char? DetOrigemPeloCst { get; set; }

        [MaxLength(20)]
        [Column("CST_PECAS_IMPORTADAS")]
        public string CstPecasImportadas { get; set; }

        [Column("UTILIZA_APONTAMENTO_AUTO")]
        public char? UtilizaApontamentoAuto { get; set; }

        [Column("APOAUTO_AMBIENTE")]
        public char? ApoautoAmbiente { get; set; }

        [MaxLength(200)]
        [Column("APOAUTO_URL_PRODUCAO")]
        public string ApoautoUrlProducao { get; set; }

        [MaxLength(200)]
        [Column("APOAUTO_URL_HOMOLOGACAO")]
        public string ApoautoUrlHomologacao { get; set; }

        [MaxLength(200)]
        [Column("APOAUTO_TOKEN_BELTARO")]
        public string ApoautoTokenBeltaro { get; set; }

        [Column("INTEGRA_AGENDA_DSD_BOOK")]
        public char? IntegraAgendaDsdBook { get; set; }

        [Column("TEMPO_EXECUCAO_AGENDA_MECANICO")]
        public int? TempoExecucaoAgendaMecanico { get; set; }

        /// <summary>
        /// The nine TS_ properties each allow at most 6 characters and may be null.
        /// </summary>
        [MaxLength(6)]
        [Column("TS_MAINTENANCE_DSD")]
        public string TsMaintenanceDsd { get; set; }

        [MaxLength(6)]
        [Column("TS_WHEELS_TIRES_DSD")]
        public string TsWheelsTiresDsd { get; set; }

        [MaxLength(6)]
        [Column("TS_MAIN_INSPECTION_DSD")]
        public string TsMainInspectionDsd { get; set; }

        [MaxLength(6)]
        [Column("TS_PAINT_BODY_WORK_DSD")]
        public string TsPaintBodyWorkDsd { get; set; }

        [MaxLength(6)]
        [Column("TS_CAMPAIGN_DSD")]
        public string TsCampaignDsd { get; set; }

        [MaxLength(6)]
        [Column("TS_RECALL_DSD")]
        public string TsRecallDsd { get; set; }

        [MaxLength(6)]
        [Column("TS_REPAIR_DSD")]
        public string TsRepairDsd { get; set; }

        [MaxLength(6)]
        [Column("TS_DIAGNOSIS_DSD")]
        public string TsDiagnosisDsd { get; set; }

        [MaxLength(6)]
        [Column("TS_OTHER_DSD")]
        public string TsOtherDsd { get; set; }

        [Column("MOTIVO_CANC_AGENDA_DDS")]
        public int? MotivoCancAgendaDds { get; set; }

        [MaxLength(200)]
        [Column("URL_API_AUTENTICACAO_MBCV")]
        public string UrlApiAutenticacaoMbcv { get; set; }

        [MaxLength(200)]
        [Column("URL_API_MERCEDEZ_MBCV")]
        public string UrlApiMercedezMbcv { get; set; }

        [MaxLength(100)]
        [Column("USUARIO_MBCV")]
        public string UsuarioMbcv { get; set; }

        /// <summary>
        /// Only the 100-character MaxLength applies. The value is held and mapped like any other
        /// string property.
        /// </summary>
        [MaxLength(100)]
        [Column("SENHA_MBCV")]
        public string SenhaMbcv { get; set; }

        [Column("INTERVALO_ENVIO_PESQUISA_MBCV")]
        public int? IntervaloEnvioPesquisaMbcv { get; set; }

        [Column("ENVIO_PESQUISA_MBCV_ATIVA")]
        public char? EnvioPesquisaMbcvAtiva { get; set; }

        [MaxLength(200)]
        [Column("CATEGORIA_CLIENTE_MBCV")]
        public string CategoriaClienteMbcv { get; set; }

        [Column("DTA_INICIO_PESQUISA_MBCV")]
        public DateTime? DtaInicioPesquisaMbcv { get; set; }

        [Column("DTA_ULTIMO_ENVIO_MBCV")]
        public DateTime? DtaUltimoEnvioMbcv { get; set; }

        [Column("INICIO_ENVIO_VISITAS")]
        public DateTime? InicioEnvioVisitas { get; set; }

        /// <summary>
        /// With no MaxLength, validation puts no cap on this length. The same applies to the other
        /// string? URLs without MaxLength.
        /// </summary>
        [Column("URL_VISITAS")]
        public string? UrlVisitas { get; set; }

        /// <summary>
        /// MaxLength(255) applies only when a value is present; null passes.
        /// </summary>
        [MaxLength(255)]
        [Column("URL_LEADS")]
        public string? UrlLeads { get; set; }

        [MaxLength(255)]
        [Column("URL_RECUPERACAO_LEADS")]
        public string? UrlRecuperacaoLeads { get; set; }

        [Column("URL_CADASTRO_CLIENTE")]
        public string? UrlCadastroCliente { get; set; }

        [Column("URL_CONTATOS_CLIENTES")]
        public string? UrlContatosClientes { get; set; }

        [Column("URL_CADASTRO_DADOS_RECEITA")]
        public string? UrlCadastroDadosReceita { get; set; }

        [Column("URL_CNAE_SECUNDARIO")]
        public string? UrlCnaeSecundario { get; set; }

        [Column("URL_QUADRO_SOCIETARIO")]
        public string? UrlQuadroSocietario { get; set; }

        [Column("URL_CADASTRO_GRUPO_EMPRESARIAL")]
        public string? UrlCadastroGrupoEmpresarial { get; set; }

        [MaxLength(255)]
        [Column("CRM_ACCESS_TOKEN_URL")]
        public string? CrmAccessTokenUrl { get; set; }

        [MaxLength(255)]
        [Column("CRM_REQUEST_SCOPE")]
        public string? CrmRequestScope { get; set; }

        [MaxLength(100)]
        [Column("CRM_CLIENT_ID")]
        public string? CrmClientId { get; set; }

        [MaxLength(100)]
        [Column("CRM_CLIENT_SECRET")]
        public string? CrmClientSecret { get; set; }

        /// <summary>
        /// Has no MaxLength, unlike the neighbouring CRM fields capped at 100 or 255 characters.
        /// </summary>
        [Column("GSSN_GC")]
        public string? GssnGc { get; set; }

        [MaxLength(255)]
        [Column("URL_STATUS_OPORTUNIDADE")]
        public string? UrlStatusOportunidade { get; set; }

        [Column("INICIO_ENVIO_OPORTUNIDADES")]
        public DateTime? InicioEnvioOportunidades { get; set; }

        [MaxLength(255)]
        [Column("URL_ENVIO_OPORTUNIDADES")]
        public string? UrlEnvioOportunidades { get; set; }

        [MaxLength(255)]
        [Column("URL_MOT_VENDA_PERDIDA")]
        public string? UrlMotVendaPerdida { get; set; }

        [MaxLength(255)]
        [Column("URL_SITUACAO_PROPOSTA")]
        public string? UrlSituacaoProposta { get; set; }

        [MaxLength(255)]
        [Column("URL_SEG_MERCADO")]
        public string? UrlSegMercado { get; set; }

        [MaxLength(255)]
        [Column("URL_SEVERIDADE")]
        public string? UrlSeveridade { get; set; }

        [MaxLength(255)]
        [Column("URL_TIPO_USO")]
        public string? UrlTipoUso { get; set; }

        [MaxLength(255)]
        [Column("URL_IMPLEMENTO")]
        public string? UrlImplemento { get; set; }

        [MaxLength(255)]
        [Column("URL_PROD_SERVICOS")]
        public string? UrlProdServicos { get; set; }

        [MaxLength(255)]
        [Column("URL_VEICULO_CLIENTE")]
        public string? UrlVeiculoCliente { get; set; }

        [MaxLength(255)]
        [Column("URL_OPER_ONIBUS")]
        public string? UrlOperOnibus { get; set; }

        [MaxLength(255)]
        [Column("URL_ALT_VEICULAR")]
        public string? UrlAltVeicular { get; set; }

        [MaxLength(255)]
        [Column("URL_APLICACAO")]
        public string? UrlAplicacao { get; set; }

        [MaxLength(255)]
        [Column("URL_FAMILIA_VEICULO")]
        public string? UrlFamiliaVeiculo { get; set; }

        [MaxLength(255)]
        [Column("URL_SERIE_VEICULO")]
        public string? UrlSerieVeiculo { get; set; }

        [MaxLength(255)]
        [Column("URL_MODELO_VEICULO")]
        public string? UrlModeloVeiculo { get; set; }

        [MaxLength(255)]
        [Column("URL_COR_VEICULO")]
        public string? UrlCorVeiculo { get; set; }

        [MaxLength(255)]
        [Column("URL_FUNCAO_CONTATO")]
        public string? UrlFuncaoContato { get; set; }

        /// <summary>
        /// The five lead properties are nullable ints with no Range. Null and any int, including
        /// negatives, pass.
        /// </summary>
        [Column("FORMA_CONTATO_LEAD")]
        public int? FormaContatoLead { get; set; }

        [Column("TIPO_CONTATO_LEAD")]
        public int? TipoContatoLead { get; set; }

        [Column("SUB_TIPO_CONTATO_LEAD")]
        public int? SubTipoContatoLead { get; set; }

        [Column("ORIGEM_TRAFEGO_LEAD")]
        public int? OrigemTrafegoLead { get; set; }

        [Column("DEPARTAMENTO_LEAD")]
        public int? DepartamentoLead { get; set; }

        [MaxLength(255)]
        [Column("URL_VENDA_PERDIDA")]
        public string? UrlVendaPerdida { get; set; }

        [MaxLength(255)]
        [Column("URL_APLICACAO_CIG")]
        public string? UrlAplicacaoCig { get; set; }

        [MaxLength(255)]
        [Column("URL_APLICACAO_CIG_POST")]
        public string? UrlAplicacaoCigPost { get; set; }

        [Column("PRAZO_ATENDIMENTO_LEADS")]
        public int? PrazoAtendimentoLeads { get; set; }

        [Column("URL_PROPOSTA")]
        public string? UrlProposta { get; set; }

        [Column("URL_STATUS_PROPOSTA")]
        public string? UrlStatusProposta { get; set; }

        [Column("URL_PROPOSTA_VEICULO")]
        public string? UrlPropostaVeiculo { get; set; }

        /// <summary>
        /// The nine CLIENTE_ properties are all int? and unconstrained, grouped in threes by
        /// vehicle, parts and workshop.
        /// </summary>
        [Column("CLIENTE_TOP_VEICULO")]
        public int? ClienteTopVeiculo { get; set; }

        [Column("CLIENTE_ATIVO_VEICULO")]
        public int? ClienteAtivoVeiculo { get; set; }

        [Column("CLIENTE_INATIVO_VEICULO")]
        public int? ClienteInativoVeiculo { get; set; }

        [Column("CLIENTE_TOP_PECA")]
        public int? ClienteTopPeca { get; set; }

        [Column("CLIENTE_ATIVO_PECA")]
        public int? ClienteAtivoPeca { get; set; }

        [Column("CLIENTE_INATIVO_PECA")]
        public int? ClienteInativoPeca { get; set; }

        [Column("CLIENTE_TOP_OFICINA")]
        public int? ClienteTopOficina { get; set; }

        [Column("CLIENTE_ATIVO_OFICINA")]
        public int? ClienteAtivoOficina { get; set; }

        [Column("CLIENTE_INATIVO_OFICINA")]
        public int? ClienteInativoOficina { get; set; }

        /// <summary>
        /// The OS-Vans properties spell "OS" in upper case, while the earlier Integracaoos ones do
        /// not. Only the Column strings matter for mapping.
        /// </summary>
        [MaxLength(200)]
        [Column("URL_API_INTEGRACAO_OS_VANS")]
        public string UrlApiIntegracaoOSVans { get; set; }

        [Column("INTERVALO_INTEGRACAO_OS_VANS")]
        public int? IntervaloIntegracaoOSVans { get; set; }

        [Column("UTILIZA_INTEGRACAO_OS_VANS")]
        public char? UtilizaIntegracaoOSVans { get; set; }

        /// <summary>
        /// The property name differs from its column name USUARIO_CORREIO_INTERNO_VANS. Reads and
        /// writes follow the Column attribute.
        /// </summary>
        [MaxLength(200)]
        [Column("USUARIO_CORREIO_INTERNO_VANS")]
        public string UsuariosCorreioInternoOSVans { get; set; }

        /// <summary>
        /// Allows up to 2000 characters, the largest MaxLength in this type.
        /// </summary>
        [MaxLength(2000)]
        [Column("TOKEN_API_INTEGRACAO_OS_VANS")]
        public string TokenAPIIntegracaoOSVans { get; set; }

        /// <summary>
        /// The CLARA_ properties that follow come in paired _PROD and _HOMO forms and have no
        /// MaxLength. Any length, or null, passes validation.
        /// </summary>
        [Column("UTILIZA_INTEGRACAO_CLARA")]
        public char? UtilizaIntegracaoClara { get; set; }

        [Column("CLARA_AMBIENTE")]
        public char? ClaraAmbiente { get; set; }

        [Column("CLARA_URL_TOKEN_PROD")]
        public string? ClaraUrlTokenProd { get; set; }

        [Column("CLARA_URL_TOKEN_HOMO")]
        public string? ClaraUrlTokenHomo { get; set; }

        [Column("CLARA_URL_API_PROD")]
        public string? ClaraUrlApiProd { get; set; }

        [Column("CLARA_URL_API_HOMO")]
        public string? ClaraUrlApiHomo { get; set; }

        [Column("CLARA_CLIENT_PROD")]
        public string? ClaraClientProd { get; set; }

        [Column("CLARA_SECRET_PROD")]
        public string? ClaraSecretProd { get; set; }

        [Column("CLARA_CLIENT_HOMO")]
        public string? ClaraClientHomo { get; set; }

        [Column("CLARA_SECRET_HOMO")]
        public string? ClaraSecretHomo { get; set; }
    }
}
