/*
 * Declares a flat data model for a set of parameters, with one property per column. Each property
 * is tied to a database column name through a Column attribute. Required, Range and MaxLength
 * attributes let a DataAnnotations validator check a filled instance before it is stored. There
 * are no methods and no shared state: callers set properties, and the checks run only when a
 * validator is invoked on the object. The class adds these columns to those of
 * ForParametroBaseModel.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ColumnAttribute = System.ComponentModel.DataAnnotations.Schema.ColumnAttribute;
using MelveLin.Utils;
using MelveLin.DTO.Models.Fabrica.Ford;

namespace MelveLin.DTO.Models.Fabrica.Ford
{
    /// <summary>
    /// A non-nullable value-type property (int, char, double, DateTime) can never be null, so its
    /// Required attribute never fails. An unset one keeps its default, such as 0, '\0' or
    /// DateTime.MinValue, and passes validation.
    /// </summary>
    public class ForParametroModel : ForParametroBaseModel
    {
        /// <summary>
        /// Range is inclusive, so 0 and 99999 pass, while 100000 fails with the message. Negative
        /// values such as -1 also fail, although the message only mentions the digit count.
        /// </summary>
        [Required,
         Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos"),
         Column("NUMERO_DN")]
        public int NumeroDn { get; set; }

        /// <summary>
        /// On a string, Required rejects null, empty and whitespace-only values, and MaxLength(3)
        /// counts characters. For example, "AB" passes and "ABCD" fails.
        /// </summary>
        [Required,
         MaxLength(3),
         Column("COD_ESTACAO")]
        public string CodEstacao { get; set; }

        [Required,
         MaxLength(10),
         Column("SENHA_ESTACAO")]
        public string SenhaEstacao { get; set; }

        /// <summary>
        /// Accepts 0 through 999 inclusive; 1000 or any negative value fails with the three-digit
        /// message.
        /// </summary>
        [Required,
         Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos"),
         Column("COD_REGIAO")]
        public int CodRegiao { get; set; }

        /// <summary>
        /// Without Required, a null string passes MaxLength, so this column may be left unset. Only
        /// a value longer than two characters is rejected.
        /// </summary>
        [MaxLength(2),
         Column("TIPO_EQUIPAMENTO")]
        public string TipoEquipamento { get; set; }

        /// <summary>
        /// Only the presence of a character is enforced here; nothing restricts which character is
        /// stored in this single-character column.
        /// </summary>
        [Required,
         Column("TIPO_COMUNICACAO")]
        public char TipoComunicacao { get; set; }

        /// <summary>
        /// Being nullable, this date can hold a database NULL instead of a default DateTime.
        /// </summary>
        [Column("DTA_ULTIMA_RECEPCAO")]
        public DateTime? DtaUltimaRecepcao { get; set; }

        [MaxLength(12),
         Column("ULTIMO_ARQ_GERADO")]
        public string UltimoArqGerado { get; set; }

        [MaxLength(12),
         Column("ULTIMO_PEDIDO_GERADO")]
        public string UltimoPedidoGerado { get; set; }

        [Column("NUMERO_SIAS")]
        public int? NumeroSias { get; set; }

        [Required,
         Column("GRAVAR_CUPOM_OS_EXT")]
        public char GravarCupomOsExt { get; set; }

        [Required,
         Column("GRAVAR_CUPOM_OS_INT")]
        public char GravarCupomOsInt { get; set; }

        [Required,
         Column("GRAVAR_CUPOM_OS_GAR")]
        public char GravarCupomOsGar { get; set; }

        [Required,
         Column("GRAVAR_CUPOM_OS_REV")]
        public char GravarCupomOsRev { get; set; }

        /// <summary>
        /// This monetary column uses decimal? while the percentage and factor columns below use
        /// double, so arithmetic between them needs an explicit conversion.
        /// </summary>
        [Column("VAL_MAO_DE_OBRA")]
        public decimal? ValMaoDeObra { get; set; }

        [MaxLength(30),
         Column("DIR_AUTOCOM_ENTRADA")]
        public string DirAutocomEntrada { get; set; }

        [MaxLength(30),
         Column("DIR_AUTOCOM_SAIDA")]
        public string DirAutocomSaida { get; set; }

        [MaxLength(3),
         Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }

        [Column("FORNECEDOR")]
        public int? Fornecedor { get; set; }

        [Column("VIA_TRANSPORTE")]
        public int? ViaTransporte { get; set; }

        [MaxLength(40),
         Column("EMAIL_RESP_CONTABIL")]
        public string EmailRespContabil { get; set; }

        [MaxLength(40),
         Column("EMAIL_RESP_TECNICO")]
        public string EmailRespTecnico { get; set; }

        [MaxLength(40),
         Column("EMAIL_RESP_ADMIN")]
        public string EmailRespAdmin { get; set; }

        [Column("CONDICAO_DINHEIRO_FORDFACIL")]
        public int? CondicaoDinheiroFordfacil { get; set; }

        [Column("CONDICAO_USADO_FORDFACIL")]
        public int? CondicaoUsadoFordfacil { get; set; }

        /// <summary>
        /// No Range is applied, so any double, including negative values, passes validation here
        /// and in the other double columns that follow.
        /// </summary>
        [Required,
         Column("PERC_FIDELIDADE")]
        public double PercFidelidade { get; set; }

        /// <summary>
        /// When left unset, this required date holds DateTime.MinValue, which satisfies Required
        /// because the value is never null.
        /// </summary>
        [Required,
         Column("DTA_VALIDADE")]
        public DateTime DtaValidade { get; set; }

        [Required,
         Column("FAT_AJUSTE_SP")]
        public double FatAjusteSp { get; set; }

        [Required,
         Column("FAT_AJUSTE_BA")]
        public double FatAjusteBa { get; set; }

        [Required,
         Column("OPC_CALC_REPOS")]
        public char OpcCalcRepos { get; set; }

        [Required,
         Column("TOLERANCIA_FP9")]
        public double ToleranciaFp9 { get; set; }

        /// <summary>
        /// The same inclusive 0–99999 check as NumeroDn: 99999 passes and 100000 fails.
        /// </summary>
        [Required,
         Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos"),
         Column("USU_EMAIL_FP9")]
        public int UsuEmailFp9 { get; set; }

        /// <summary>
        /// Accepts 0 through 999999; for example 999999 passes, while 1000000 or -1 fails with the
        /// six-digit message.
        /// </summary>
        [Required,
         Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos"),
         Column("NUMERACAO_GESTOK")]
        public int NumeracaoGestok { get; set; }

        [Column("CONDICAO_ADIANTAMENTO")]
        public int? CondicaoAdiantamento { get; set; }

        [Column("OBSERVACAO_PADRAO_GESTOK")]
        public int? ObservacaoPadraoGestok { get; set; }

        [Column("CONDICAO_GESTOK")]
        public int? CondicaoGestok { get; set; }

        [Column("CLIENTE_GESTOK")]
        public int? ClienteGestok { get; set; }

        [Column("VIA_TRANSPORTE_GESTOK")]
        public int? ViaTransporteGestok { get; set; }

        /// <summary>
        /// A nullable char can store NULL or any single character; no attribute limits the allowed
        /// characters.
        /// </summary>
        [Column("PGTO_48HS_GESTOK")]
        public char? Pgto48hsGestok { get; set; }

        /// <summary>
        /// Only values 0 through 9 pass, so 7 is accepted and 10 is rejected.
        /// </summary>
        [Required,
         Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos"),
         Column("PRIMEIRO_DIGITO_OS")]
        public int PrimeiroDigitoOs { get; set; }

        [Column("USUARIO_LEADS")]
        public int? UsuarioLeads { get; set; }

        [Column("DEPARTAMENTO_LEADS")]
        public int? DepartamentoLeads { get; set; }

        [Column("FREQUENCIA_LEADS")]
        public int? FrequenciaLeads { get; set; }

        [Column("FORMA_CONTATO")]
        public int? FormaContato { get; set; }

        /// <summary>
        /// These two columns use long? while the neighbouring codes use int?, so assigning between
        /// them needs a conversion in one direction.
        /// </summary>
        [Column("TIPO_CONTATO")]
        public long? TipoContato { get; set; }

        [Column("SUB_TIPO_CONTATO")]
        public long? SubTipoContato { get; set; }

        [Column("ORIGEM_TRAFEGO")]
        public int? OrigemTrafego { get; set; }

        [Column("ACRESCIMO_DESCONTO")]
        public char? AcrescimoDesconto { get; set; }

        [Column("ACRESCIMO_DESCONTO_F05")]
        public char? AcrescimoDescontoF05 { get; set; }

        [Column("PER_DESCONTO_SG_CR")]
        public double? PerDescontoSgCr { get; set; }

        [MaxLength(50),
         Column("DIR_AGENDA_ENTRADA")]
        public string DirAgendaEntrada { get; set; }

        [MaxLength(50),
         Column("DIR_AGENDA_SAIDA")]
        public string DirAgendaSaida { get; set; }

        [Column("CODIGO_AGENDA")]
        public int? CodigoAgenda { get; set; }

        [MaxLength(19),
         Column("CODIGO_SITE")]
        public string CodigoSite { get; set; }

        /// <summary>
        /// MaxLength(300) only limits length; nothing here checks that the string is a well-formed
        /// address.
        /// </summary>
        [MaxLength(300),
         Column("URL_AGENDA")]
        public string UrlAgenda { get; set; }

        [Column("TIPO_INTEGRACAO")]
        public char? TipoIntegracao { get; set; }

        [Column("FREQUENCIA_AGENDA")]
        public int? FrequenciaAgenda { get; set; }

        [Column("MOTIVO_SERV_RECUSADO_CLIENTE")]
        public int? MotivoServRecusadoCliente { get; set; }

        [Column("CATALOGO_ENVIO_ESTOQUE")]
        public char? CatalogoEnvioEstoque { get; set; }

        [Column("CATALOGO_TIPO_PRECO")]
        public char? CatalogoTipoPreco { get; set; }

        [MaxLength(200),
         Column("CATALOGO_REVENDAS")]
        public string CatalogoRevendas { get; set; }

        [MaxLength(300),
         Column("CATALOGO_FTP_ENDERECO")]
        public string CatalogoFtpEndereco { get; set; }

        [MaxLength(200),
         Column("CATALOGO_FTP_USUARIO")]
        public string CatalogoFtpUsuario { get; set; }

        [MaxLength(200),
         Column("CATALOGO_FTP_SENHA")]
        public string CatalogoFtpSenha { get; set; }

        /// <summary>
        /// The port is kept as a string of up to six characters, and no attribute checks that it is
        /// numeric.
        /// </summary>
        [MaxLength(6),
         Column("CATALOGO_FTP_PORTA")]
        public string CatalogoFtpPorta { get; set; }

        [Column("INTEGRA_AUTO_BUSCA")]
        public char? IntegraAutoBusca { get; set; }

        [Column("ORIGEM_TRAFEGO_AUTO_BUSCA")]
        public int? OrigemTrafegoAutoBusca { get; set; }

        [Column("USUARIO_NOTIF_AUTO_BUSCA")]
        public int? UsuarioNotifAutoBusca { get; set; }

        [Column("VENDEDOR_AUTO_BUSCA")]
        public int? VendedorAutoBusca { get; set; }

        [Column("DTA_ULT_COMUNICACAO")]
        public DateTime? DtaUltComunicacao { get; set; }

        [Column("CONDICAO_CARTAO_AUTOBUSCA")]
        public int? CondicaoCartaoAutobusca { get; set; }

        [Column("CONDICAO_BOLETO_AUTOBUSCA")]
        public int? CondicaoBoletoAutobusca { get; set; }

        [Column("VALIDA_CREDITO_AUTO_BUSCA")]
        public char? ValidaCreditoAutoBusca { get; set; }

        [Column("CATEGORIA_AUTO_BUSCA")]
        public int? CategoriaAutoBusca { get; set; }

        [MaxLength(50),
         Column("USUARIO_AUTO_BUSCA")]
        public string UsuarioAutoBusca { get; set; }

        [MaxLength(50),
         Column("SENHA_AUTO_BUSCA")]
        public string SenhaAutoBusca { get; set; }

        [Column("UTILIZA_NOVA_AGENDA")]
        public char? UtilizaNovaAgenda { get; set; }

        /// <summary>
        /// Only length is validated for these credential strings; null is accepted because they
        /// carry no Required.
        /// </summary>
        [MaxLength(70),
         Column("CLIENT_ID")]
        public string ClientId { get; set; }

        [MaxLength(70),
         Column("CLIENT_SECRET")]
        public string ClientSecret { get; set; }

        [MaxLength(300),
         Column("URL_NOVA_AGENDA")]
        public string UrlNovaAgenda { get; set; }

        [Column("DTA_ULT_COMUNICACAO_REGULAR")]
        public DateTime? DtaUltComunicacaoRegular { get; set; }

        [Column("DTA_ULT_COMUNICACAO_DELIVERY")]
        public DateTime? DtaUltComunicacaoDelivery { get; set; }

        [Column("DTA_ULT_COMUNICACAO_CANCEL")]
        public DateTime? DtaUltComunicacaoCancel { get; set; }

        [Column("DTA_ULT_COMUNICACAO_OS")]
        public DateTime? DtaUltComunicacaoOs { get; set; }

        /// <summary>
        /// Each of these dates is nullable and unvalidated, so any DateTime or NULL is accepted.
        /// </summary>
        [Column("DTA_INI")]
        public DateTime? DtaIni { get; set; }

        [Column("DTA_PIE")]
        public DateTime? DtaPie { get; set; }

        [Column("DTA_ROR")]
        public DateTime? DtaRor { get; set; }

        [Column("DTA_PIO")]
        public DateTime? DtaPio { get; set; }

        [Column("DTA_SAP")]
        public DateTime? DtaSap { get; set; }

        [Column("DTA_UVE")]
        public DateTime? DtaUve { get; set; }

        [Column("CONDICAO_CREDITO_AUTOBUSCA")]
        public int? CondicaoCreditoAutobusca { get; set; }

        /// <summary>
        /// A null value passes MaxLength, so stores that do not set these columns stay valid.
        /// </summary>
        [MaxLength(20),
         Column("STORE_LOCATION_OWS")]
        public string StoreLocationOws { get; set; }

        [MaxLength(20),
         Column("STORE_NAME_OWS")]
        public string StoreNameOws { get; set; }

        [MaxLength(150),
         Column("CLIENT_ID_OWS")]
        public string ClientIdOws { get; set; }

        [MaxLength(150),
         Column("CLIENT_SECRET_OWS")]
        public string ClientSecretOws { get; set; }

        [MaxLength(300),
         Column("URL_SG_PADRAO_OWS")]
        public string UrlSgPadraoOws { get; set; }

        [Column("UTILIZA_OWS")]
        public char? UtilizaOws { get; set; }

        [MaxLength(300),
         Column("URL_OWS")]
        public string UrlOws { get; set; }

        [MaxLength(300),
         Column("CERTIFICADO_CLIENTE_OWS")]
        public string CertificadoClienteOws { get; set; }

        [MaxLength(300),
         Column("CERTIFICADO_SERVIDOR_OWS")]
        public string CertificadoServidorOws { get; set; }

        [MaxLength(150),
         Column("DIR_ARQUIVOS_OWS")]
        public string DirArquivosOws { get; set; }

        [Column("DTA_ULT_COMUNICACAO_CONFIN")]
        public DateTime? DtaUltComunicacaoConfin { get; set; }

        [MaxLength(200),
         Column("BLOQ_QUALIDADE_SALES")]
        public string BloqQualidadeSales { get; set; }

        [MaxLength(200),
         Column("BLOQ_COMERCIAL_SALES")]
        public string BloqComercialSales { get; set; }

        /// <summary>
        /// Like the other required char flags, this one passes validation whenever any character is
        /// set, including the default '\0'.
        /// </summary>
        [Required,
         Column("UTILIZA_SALES_FORCE")]
        public char UtilizaSalesForce { get; set; }

        [Required,
         Column("UTILIZA_SALES_FORDFACIL")]
        public char UtilizaSalesFordfacil { get; set; }

        [MaxLength(100),
         Column("USUARIO_SALES_FORCE")]
        public string UsuarioSalesForce { get; set; }

        [MaxLength(100),
         Column("SENHA_SALES_FORCE")]
        public string SenhaSalesForce { get; set; }

        [MaxLength(100),
         Column("TOKEN_SALES_FORCE")]
        public string TokenSalesForce { get; set; }

        [MaxLength(200),
         Column("URL_SALES_FORCE")]
        public string UrlSalesForce { get; set; }

        [MaxLength(100),
         Column("CLIENT_SECRET_SALES_FORCE")]
        public string ClientSecretSalesForce { get; set; }

        [MaxLength(100),
         Column("CLIENT_ID_SALES_FORCE")]
        public string ClientIdSalesForce { get; set; }

        [Required,
         Column("UTILIZA_FORDSEIS")]
        public char UtilizaFordseis { get; set; }

        /// <summary>
        /// This is nullable and has no Range, so zero and negative frequencies are not rejected by
        /// validation.
        /// </summary>
        [Column("FREQUENCIA_SEIS")]
        public int? FrequenciaSeis { get; set; }

        [Column("PRECO_PROMOCAO_AUTO_BUSCA")]
        public char? PrecoPromocaoAutoBusca { get; set; }

        [MaxLength(70),
         Column("CLIENT_ID_FS")]
        public string ClientIdFs { get; set; }

        [MaxLength(70),
         Column("CLIENT_SECRET_FS")]
        public string ClientSecretFs { get; set; }

        /// <summary>
        /// This is the last mapped column. It is a nullable flag, so leaving it unset stores NULL
        /// rather than a default character.
        /// </summary>
        [Column("UTILIZA_OWS_PROD")]
        public char? UtilizaOwsProd { get; set; }
    }
}
