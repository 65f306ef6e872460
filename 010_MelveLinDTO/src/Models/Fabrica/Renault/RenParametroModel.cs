/*
 * Holds one row of Renault-specific parameters as plain auto-properties with no logic, so values
 * go in and out unchanged. The attributes carry two separate rule sets: validation (Required,
 * MaxLength, Range), which applies only when something such as Validator or model binding checks
 * an instance, and Column mapping, which ties each property to an upper-case database column name
 * instead of its own name. Nullable value types let a column stay empty. Non-nullable char and int
 * properties always hold a value, their default ('\0' or 0) when never assigned.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Renault;
/// <summary>
/// Adds these columns to whatever RenParametroBaseModel declares, so an instance carries both sets
/// of properties together.
/// </summary>
public class RenParametroModel : RenParametroBaseModel
{

    /// <summary>
    /// Required rejects null, empty and white-space-only strings by default, and MaxLength(5)
    /// rejects anything longer. So "12345" passes, while "123456" or "" fails.
    /// </summary>
    [Required]
    [MaxLength(5)]
    [Column("NUMERO_DN")]
    public string NumeroDn { get; set; }

    /// <summary>
    /// MaxLength treats null as valid, so leaving this unset passes validation. Only a non-null
    /// string over 5 characters fails, for example "ABCDEF" at 6 characters.
    /// </summary>
    [MaxLength(5)]
    [Column("PREFIXO_ARQ_PECA")]
    public string PrefixoArqPeca { get; set; }

    [MaxLength(5)]
    [Column("PREFIXO_ARQ_VEICULO")]
    public string PrefixoArqVeiculo { get; set; }

    /// <summary>
    /// A 31-character path fails validation here. When Entity Framework builds the schema from
    /// these attributes, the column width follows the same 30-character limit.
    /// </summary>
    [MaxLength(30)]
    [Column("DIR_ENTRADA")]
    public string DirEntrada { get; set; }

    [MaxLength(30)]
    [Column("DIR_SAIDA")]
    public string DirSaida { get; set; }

    /// <summary>
    /// Range is inclusive at both ends: 0 and 99999 pass, while -1 or 100000 fail with the message
    /// shown. Required adds nothing for a plain int, which can never be null, so an unset value is
    /// 0 and passes.
    /// </summary>
    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    [Column("USU_LEADS")]
    public int UsuLeads { get; set; }

    /// <summary>
    /// Nullable and unannotated, so null and any int value pass validation.
    /// </summary>
    [Column("DEPARTAMENTO_LEADS")]
    public int? DepartamentoLeads { get; set; }

    [MaxLength(1000)]
    [Column("NAVEGADOR_ICM")]
    public string NavegadorIcm { get; set; }

    [MaxLength(1000)]
    [Column("URL_ICM")]
    public string UrlIcm { get; set; }

    [MaxLength(2)]
    [Column("FUNCAO_PAIS")]
    public string FuncaoPais { get; set; }

    [Column("FUNCAO_MAX_KM")]
    public int? FuncaoMaxKm { get; set; }

    [Column("FUNCAO_MAX_TEMPO")]
    public int? FuncaoMaxTempo { get; set; }

    [Column("FUNCAO_NUM_NIVEIS")]
    public int? FuncaoNumNiveis { get; set; }

    /// <summary>
    /// Nothing in this class fills this date. It holds whatever the caller or a database read
    /// supplies.
    /// </summary>
    [Column("DTA_ALTERACAO")]
    public DateTime? DtaAlteracao { get; set; }

    [MaxLength(1000)]
    [Column("NAVEGADOR")]
    public string Navegador { get; set; }

    [MaxLength(1000)]
    [Column("URL")]
    public string Url { get; set; }

    /// <summary>
    /// As a non-nullable char this always carries a value, '\0' when never assigned, so Required
    /// passes whenever it is checked. The same holds for the other Required char properties below.
    /// </summary>
    [Required]
    [Column("UTILIZA_CONSULTA_ICM")]
    public char UtilizaConsultaIcm { get; set; }

    [Required]
    [Column("ICM_AUTOMATICO")]
    public char IcmAutomatico { get; set; }

    [Required]
    [Column("FUNCAO_TAXA_EXIBICAO")]
    public char FuncaoTaxaExibicao { get; set; }

    /// <summary>
    /// Uses long rather than int, so values above 2,147,483,647 fit.
    /// </summary>
    [Column("ULT_FATURA_GERADA")]
    public long? UltFaturaGerada { get; set; }

    /// <summary>
    /// A nullable char keeps an unset flag (null) apart from any stored character, unlike the
    /// Required char flags, which fall back to '\0'.
    /// </summary>
    [Column("FATURA_AUTOMATICA")]
    public char? FaturaAutomatica { get; set; }

    [Column("CATEGORIA_SERVICO")]
    public int? CategoriaServico { get; set; }

    [Column("CODIGO_TRIBUTACAO_SERVICO")]
    public int? CodigoTributacaoServico { get; set; }

    [MaxLength(5)]
    [Column("CODIGO_MUNICIPAL")]
    public string CodigoMunicipal { get; set; }

    [Column("ACRESCIMO_DESCONTO")]
    public char? AcrescimoDesconto { get; set; }

    [Required]
    [Column("NOVA_GARANTIA")]
    public char NovaGarantia { get; set; }


    [MaxLength(3)]
    [Column("TRANSACAO_REEMBOLSO")]
    public string TransacaoReembolso { get; set; }

    [MaxLength(3)]
    [Column("TRANSACAO_REPOSICAO")]
    public string TransacaoReposicao { get; set; }

    /// <summary>
    /// The company and branch identifiers in this group are long? rather than int?, so they accept
    /// the wider 64-bit range.
    /// </summary>
    [Column("PLR2_EMPRESA")]
    public long? Plr2Empresa { get; set; }

    [Column("PLR2_FILIAL")]
    public long? Plr2Filial { get; set; }

    [Column("PEDIDO_OBS_PADRAO")]
    public int? PedidoObsPadrao { get; set; }


    [Column("PEDIDO_TIPO")]
    public char? PedidoTipo { get; set; }

    [Column("PEDIDO_COND_PGTO")]
    public int? PedidoCondPgto { get; set; }
    

    [Column("PEDIDO_CLIENTE")]
    public int? PedidoCliente { get; set; }

    [Column("PEDIDO_VIA_TRANS")]
    public int? PedidoViaTrans { get; set; }

    /// <summary>
    /// MaxLength counts string characters, not bytes, so a 16-character name fails here regardless
    /// of encoding.
    /// </summary>
    [MaxLength(15)]
    [Column("PEDIDO_COMPRADOR")]
    public string PedidoComprador { get; set; }

    [MaxLength(15)]
    [Column("PEDIDO_VENDEDOR")]
    public string PedidoVendedor { get; set; }

    

    [Required]
    [Column("UTILIZA_SALES_FORCE")]
    public char UtilizaSalesForce { get; set; }

    /// <summary>
    /// The *_FULL properties further down repeat this Sales Force group with the same types and
    /// limits but their own columns. A value set here does not carry over to them.
    /// </summary>
    [MaxLength(100)]
    [Column("USUARIO_SALES_FORCE")]
    public string UsuarioSalesForce { get; set; }

    [MaxLength(100)]
    [Column("SENHA_SALES_FORCE")]
    public string SenhaSalesForce { get; set; }

    [MaxLength(100)]
    [Column("TOKEN_SALES_FORCE")]
    public string TokenSalesForce { get; set; }

    /// <summary>
    /// Allows 400 characters, against 100 for the single-value Sales Force fields above.
    /// </summary>
    [MaxLength(400)]
    [Column("USUARIOS_NOTIFIC_SALES")]
    public string UsuariosNotificSales { get; set; }

    [MaxLength(200)]
    [Column("BLOQ_COMERCIAL_SALES")]
    public string BloqComercialSales { get; set; }

    [MaxLength(200)]
    [Column("BLOQ_QUALIDADE_SALES")]
    public string BloqQualidadeSales { get; set; }

    [Column("INF_DTA_ENTREGA")]
    public char? InfDtaEntrega { get; set; }

    [MaxLength(400)]
    [Column("PLR2_WEBSERVICE")]
    public string Plr2Webservice { get; set; }

    [MaxLength(200)]
    [Column("PLR2_CHAVE_SEGURANCA")]
    public string Plr2ChaveSeguranca { get; set; }

    [Column("DTA_OS_EXTERNA_GARANTIA")]
    public DateTime? DtaOsExternaGarantia { get; set; }

    [Column("PLR2_TIPO_ENVIO")]
    public char? Plr2TipoEnvio { get; set; }

    /// <summary>
    /// This is distinct from UsuariosNotificSales: that one is a string column of up to 400
    /// characters, while this one is an int? column.
    /// </summary>
    [Column("USUARIO_NOTIFIC_SALES")]
    public int? UsuarioNotificSales { get; set; }

    [Column("TIPO_CONTATO_PLR2")]
    public long? TipoContatoPlr2 { get; set; }

    [Column("SUB_TIPO_CONTATO_PLR2")]
    public long? SubTipoContatoPlr2 { get; set; }

    [Column("FORMA_CONTATO_PLR2")]
    public int? FormaContatoPlr2 { get; set; }

    [Column("ORIGEM_TRAFEGO_PLR2")]
    public int? OrigemTrafegoPlr2 { get; set; }

    [Column("VENDEDOR_PLR2")]
    public int? VendedorPlr2 { get; set; }

    /// <summary>
    /// Limited to 3 characters, like the other Transacao* properties in this class.
    /// </summary>
    [MaxLength(3)]
    [Column("TRANSACAO")]
    public string Transacao { get; set; }

    [Column("ENVIO_OPCIONAIS_SALESFORCE")]
    public char? EnvioOpcionaisSalesforce { get; set; }

    /// <summary>
    /// Unlike UtilizaSalesForce, this flag is nullable and not Required, so null is a valid state
    /// for the FULL variant.
    /// </summary>
    [Column("UTILIZA_SALES_FORCE_FULL")]
    public char? UtilizaSalesForceFull { get; set; }

    [MaxLength(100)]
    [Column("USUARIO_SALES_FORCE_FULL")]
    public string UsuarioSalesForceFull { get; set; }

    [MaxLength(100)]
    [Column("SENHA_SALES_FORCE_FULL")]
    public string SenhaSalesForceFull { get; set; }

    [MaxLength(100)]
    [Column("TOKEN_SALES_FORCE_FULL")]
    public string TokenSalesForceFull { get; set; }

    [MaxLength(400)]
    [Column("USUARIOS_NOTIFIC_SALES_FULL")]
    public string UsuariosNotificSalesFull { get; set; }

    [MaxLength(200)]
    [Column("BLOQ_COMERCIAL_SALES_FULL")]
    public string BloqComercialSalesFull { get; set; }

    [MaxLength(200)]
    [Column("BLOQ_QUALIDADE_SALES_FULL")]
    public string BloqQualidadeSalesFull { get; set; }

    [Column("USUARIO_NOTIFIC_SALES_FULL")]
    public int? UsuarioNotificSalesFull { get; set; }

    [Column("ENVIO_OPCIONAIS_SALES_FULL")]
    public char? EnvioOpcionaisSalesFull { get; set; }

    [Column("UTILIZA_NOVO_PLR")]
    public char? UtilizaNovoPlr { get; set; }

    [Column("DTA_ULT_FATURAMENTO")]
    public DateTime? DtaUltFaturamento { get; set; }

    [Column("INTEGRA_OS")]
    public char? IntegraOs { get; set; }

    [MaxLength(100)]
    [Column("CATEGORIAS_OS")]
    public string CategoriasOs { get; set; }

    [Column("USUARIO_NOTIFIC_WEBSERVICE_OS")]
    public int? UsuarioNotificWebserviceOs { get; set; }

    [Column("INTEGRA_KCOMMERCE")]
    public char? IntegraKcommerce { get; set; }

    [Column("VENDEDOR_KCOMMERCE")]
    public int? VendedorKcommerce { get; set; }

    [Column("BLOQUEIO_BIRCAR")]
    public char? BloqueioBircar { get; set; }

    [Column("DTA_OS_REVISAO")]
    public DateTime? DtaOsRevisao { get; set; }

    /// <summary>
    /// The three service-type codes each allow up to 6 characters, and null passes.
    /// </summary>
    [MaxLength(6)]
    [Column("TIPO_SERVICO_MONTADORA")]
    public string TipoServicoMontadora { get; set; }

    [MaxLength(6)]
    [Column("TIPO_SERVICO_REDE")]
    public string TipoServicoRede { get; set; }

    [MaxLength(6)]
    [Column("TIPO_SERVICO_CLIENTE")]
    public string TipoServicoCliente { get; set; }

    [Column("UTILIZA_AGENDA_ONLINE")]
    public char? UtilizaAgendaOnline { get; set; }

    /// <summary>
    /// A Column string replaces the property name in mapping, so it must match the database column
    /// name exactly as written.
    /// </summary>
    [MaxLength(100)]
    [Column("USUARUIO_AGENDA_ONLINE")]
    public string UsuaruioAgendaOnline { get; set; }

    [MaxLength(100)]
    [Column("SENHA_AGENDA_ONLINE")]
    public string SenhaAgendaOnline { get; set; }

    [MaxLength(100)]
    [Column("TOKEN_AGENDA_ONLINE")]
    public string TokenAgendaOnline { get; set; }

    [MaxLength(100)]
    [Column("CLIENT_SECRET_AGENDA_ONLINE")]
    public string ClientSecretAgendaOnline { get; set; }

    [MaxLength(100)]
    [Column("CLIENT_ID_AGENDA_ONLINE")]
    public string ClientIdAgendaOnline { get; set; }

    [MaxLength(400)]
    [Column("USUARIO_NOTIF_AGENDA_ONLINE")]
    public string UsuarioNotifAgendaOnline { get; set; }

    [MaxLength(400)]
    [Column("URL_AGENDA_ONLINE")]
    public string UrlAgendaOnline { get; set; }

    [MaxLength(6)]
    [Column("TIPO_SERVICO_AGENDA_ONLINE")]
    public string TipoServicoAgendaOnline { get; set; }

    /// <summary>
    /// The Plr4 group from here repeats the Pedido, contact, Transacao, web-service and send-type
    /// fields of the Plr2 group above. It keeps the same types and length limits but maps to
    /// separate columns.
    /// </summary>
    [Column("USUARIO_NOTIFIC_PLR4")]
    public int? UsuarioNotificPlr4 { get; set; }

    /// <summary>
    /// The six last-communication dates are nullable and are not set anywhere in this class.
    /// </summary>
    [Column("DTA_ULT_COMUNIC_CARGA_PLR4")]
    public DateTime? DtaUltComunicCargaPlr4 { get; set; }

    [Column("DTA_ULT_COMUNIC_ESTSELL_PLR4")]
    public DateTime? DtaUltComunicEstsellPlr4 { get; set; }

    [Column("DTA_ULT_COMUNIC_PEND_PLR4")]
    public DateTime? DtaUltComunicPendPlr4 { get; set; }

    [Column("DTA_ULT_COMUNIC_ORDEM_PLR4")]
    public DateTime? DtaUltComunicOrdemPlr4 { get; set; }

    [Column("DTA_ULT_COMUNIC_TRANS_PLR4")]
    public DateTime? DtaUltComunicTransPlr4 { get; set; }

    [Column("DTA_ULT_COMUNIC_STAT_PLR4")]
    public DateTime? DtaUltComunicStatPlr4 { get; set; }

    /// <summary>
    /// These order defaults mirror PedidoObsPadrao, PedidoCondPgto, PedidoViaTrans and
    /// PedidoCliente above, so they can be set differently for Plr4.
    /// </summary>
    [Column("PEDIDO_OBS_PADRAO_PLR4")]
    public int? PedidoObsPadraoPlr4 { get; set; }

    [Column("PEDIDO_COND_PGTO_PLR4")]
    public int? PedidoCondPgtoPlr4 { get; set; }

    [Column("PEDIDO_VIA_TRANS_PLR4")]
    public int? PedidoViaTransPlr4 { get; set; }


    [Column("PEDIDO_CLIENTE_PLR4")]
    public int? PedidoClientePlr4 { get; set; }

    [MaxLength(15)]
    [Column("PEDIDO_COMPRADOR_PLR4")]
    public string PedidoCompradorPlr4 { get; set; }

    [MaxLength(15)]
    [Column("PEDIDO_VENDEDOR_PLR4")]
    public string PedidoVendedorPlr4 { get; set; }


    [Column("PEDIDO_TIPO_PLR4")]
    public char? PedidoTipoPlr4 { get; set; }

    [MaxLength(400)]
    [Column("WEBSERVICE_PLR4")]
    public string WebservicePlr4 { get; set; }

    [MaxLength(100)]
    [Column("USUARIO_PLR4")]
    public string UsuarioPlr4 { get; set; }

    [MaxLength(100)]
    [Column("SENHA_PLR4")]
    public string SenhaPlr4 { get; set; }

    [Column("TIPO_ENVIO_PLR4")]
    public char? TipoEnvioPlr4 { get; set; }

    [Column("TIPO_CONTATO_PLR4")]
    public long? TipoContatoPlr4 { get; set; }

    [Column("SUB_TIPO_CONTATO_PLR4")]
    public long? SubTipoContatoPlr4 { get; set; }

    [Column("FORMA_CONTATO_PLR4")]
    public int? FormaContatoPlr4 { get; set; }

    [Column("ORIGEM_TRAFEGO_PLR4")]
    public int? OrigemTrafegoPlr4 { get; set; }

    [Column("VENDEDOR_PLR4")]
    public int? VendedorPlr4 { get; set; }

    [MaxLength(3)]
    [Column("TRANSACAO_PLR4")]
    public string TransacaoPlr4 { get; set; }

    [Column("CLIENTE_DIF_RESERVA_SALES")]
    public char? ClienteDifReservaSales { get; set; }

    /// <summary>
    /// There is no Range here, so any int, including zero or negative values, passes validation.
    /// </summary>
    [Column("NRO_DIAS_AGENDA_ONLINE")]
    public int? NroDiasAgendaOnline { get; set; }

    [Column("DTA_ULT_ENVIO_AGENDA_ONLINE")]
    public DateTime? DtaUltEnvioAgendaOnline { get; set; }

    [Column("HORARIO_PADRAO_AGENDA_ONLINE")]
    public int? HorarioPadraoAgendaOnline { get; set; }

	[Column("UTILIZA_CHECKLIST_REN")]
	public char? UtilizaChecklistRen { get; set; }

    [Column("UTILIZA_OPT_INOUT")]
    public char? UtilizaOptInout { get; set; }

    /// <summary>
    /// The OPTI properties are plain strings limited to 100, 400 or 50 characters. They carry no
    /// Required attribute, so null passes for all of them.
    /// </summary>
    [MaxLength(100)]
    [Column("OPTI_EMAIL_NOT")]
    public string OptiEmailNot { get; set; }

    [MaxLength(400)]
    [Column("OPTI_BELTARO_URL")]
    public string OptiBeltaroUrl { get; set; }

    [MaxLength(400)]
    [Column("OPTI_BELTARO_USUARIO")]
    public string OptiBeltaroUsuario { get; set; }

    [MaxLength(400)]
    [Column("OPTI_BELTARO_SENHA")]
    public string OptiBeltaroSenha { get; set; }

    [MaxLength(100)]
    [Column("OPTI_AWS_ASSCESS_KEY")]
    public string OptiAwsAsscessKey { get; set; }

    [MaxLength(100)]
    [Column("OPTI_AWS_SECURET")]
    public string OptiAwsSecuret { get; set; }

    [MaxLength(100)]
    [Column("OPTI_FILA_ENTRADA")]
    public string OptiFilaEntrada { get; set; }

    [MaxLength(100)]
    [Column("OPTI_FILA_SAIDA")]
    public string OptiFilaSaida { get; set; }

    [MaxLength(50)]
    [Column("OPTI_AWS_REGIAO")]
    public string OptiAwsRegiao { get; set; }

    /// <summary>
    /// Starts the PLR API group. Like the other integration switches, it is a nullable char with no
    /// validation.
    /// </summary>
    [Column("UTILIZA_PLR_API")]
    public char? UtilizaPlrApi { get; set; }
    
    [MaxLength(200)]
    [Column("URL_BASE_COMUNICACAO_PLR_API")]
    public string UrlBaseComunicacaoPlrApi { get; set; }

    [MaxLength(40)]
    [Column("USUARIO_PLR_API")]
    public string UsuarioPlrApi { get; set; }

    /// <summary>
    /// The password is limited to 20 characters, shorter than the 40 allowed for the user name
    /// above.
    /// </summary>
    [MaxLength(20)]
    [Column("SENHA_PLR_API")]
    public string SenhaPlrApi { get; set; }

    /// <summary>
    /// The log flag and the log path at CaminhoLogPlrApi are independent columns, and neither is
    /// checked against the other.
    /// </summary>
    [Column("GRAVA_LOG_PLR_API")]
    public char? GravaLogPlrApi { get; set; }

    [MaxLength(400)]
    [Column("CAMINHO_LOG_PLR_API")]
    public string CaminhoLogPlrApi { get; set; }

    [Column("ID_CONCESSIONARIA_MUVSTOK")]
    public int? IdConcessionariaMuvstok { get; set; }
    
    [Column("ID_FILIAL_MUVSTOK")]
    public int? IdFilialMuvstok { get; set; }

        /// <summary>
        /// Limited to 10 characters, while the two Muvstok ids above are nullable ints without
        /// limits.
        /// </summary>
        [MaxLength(10)]
    [Column("CODIGO_EXTERNO_MUVSTOK")]
    public string CodigoExternoMuvstok { get; set; }

    /// <summary>
    /// With no Column attribute, mapping falls back to the usual Entity Framework convention of
    /// naming the column after the property. This differs from the upper-case names its neighbours
    /// declare.
    /// </summary>
    public int? ObservacaoPadraoPlrApi { get; set; }
    
    [Column("CONDICAO_PLR_API")]
    public int? CondicaoPlrApi { get; set; }
    
    [Column("VIA_TRANSPORTE_PLR_API")]
    public int? ViaTransportePlrApi { get; set; }

    /// <summary>
    /// The order fields of this group follow the same pattern as the Plr2 and Plr4 order defaults,
    /// with FornecedorPlrApi in the place of the cliente field.
    /// </summary>
    [Column("TIPO_PEDIDO_PLR_API")]
    public char? TipoPedidoPlrApi { get; set; }

    [Column("FORNECEDOR_PLR_API")]
    public int? FornecedorPlrApi { get; set; }

    [MaxLength(15)]
    [Column("COMPRADOR_PLR_API")]
    public string CompradorPlrApi { get; set; }

    [MaxLength(15)]
    [Column("VENDEDOR_PLR_API")]
    public string VendedorPlrApi { get; set; }

    [Column("TIPO_CONTATO_PLR_API")]
    public long? TipoContatoPlrApi { get; set; }
    
    [Column("SUB_TIPO_CONTATO_PLR_API")]
    public long? SubTipoContatoPlrApi { get; set; }
    
    [Column("FORMA_CONTATO_PLR_API")]
    public int? FormaContatoPlrApi { get; set; }
    
    [Column("ORIGEM_TRAFEGO_PLR_API")]
    public int? OrigemTrafegoPlrApi { get; set; }

    /// <summary>
    /// Here the property and column names differ: SQL uses VENDEDOR_PADRAO_BALCAO_PLR, while code
    /// uses VendedorPadraoAtendiBalcao. The same applies to TransacaoPadraoAtendiBalcao.
    /// </summary>
    [Column("VENDEDOR_PADRAO_BALCAO_PLR")]
    public int? VendedorPadraoAtendiBalcao { get; set; }

    [MaxLength(3)]
    [Column("TRANSACAO_PADRAO_BALCAO_PLR")]
    public string TransacaoPadraoAtendiBalcao { get; set; }

    /// <summary>
    /// Without MaxLength, validation sets no length limit on this string.
    /// </summary>
    [Column("GRUPO_PECAS_PLR_API")]
    public string GrupoPecasPlrApi { get; set; }

    /// <summary>
    /// This is a non-nullable int without Required, so an unset value is 0 and cannot be told apart
    /// from a stored 0.
    /// </summary>
    [Column("FORNECEDOR_PADRAO_PLR_API")]
    public int FornecedorPadraoPlrApi { get; set; }

    /// <summary>
    /// None of the properties from here to the end carries an attribute. They have no validation,
    /// and their column names come from convention. Being a non-nullable char, this one defaults to
    /// '\0'.
    /// </summary>
    public char HabilitaIntegracaoRdcs { get; set; }

    public string UrlTokenRdcs { get; set; }

    public string UrlIntegracaoRdcs { get; set; }

    public string ClientIdRdcs { get; set; }
    
    public string CertificadoKidRdcs { get; set; }

    public string PrivateKeyRdcs { get; set; }

    public string SenhaCertificadoRdcs { get; set; }
    
    public string ApiKeyRdcs { get; set; }

    /// <summary>
    /// The Optin Dmsdi strings, like the Rdcs ones above, accept any length and null.
    /// </summary>
    public string UrlIntegracaoOptinDmsdi { get; set; }

    public string ApiKeyOptinDmsdi { get; set; }

    public string ApiPasswordOptinDmsdi { get; set; }
}
