/*
 * Holds the data for inserting one service-order row. Each property maps through Column to the
 * column named there, and its DataAnnotations describe what Validator.TryValidateObject or MVC
 * model binding will accept before the insert. Non-nullable properties carry Required and usually
 * a Range that caps the value by digit count. Nullable ones carry no Required, so leaving them
 * null passes. String properties carry only MaxLength, which accepts null. The rules run only when
 * a caller invokes validation, and nothing is checked when a property is assigned.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Plain settable properties with the implicit public parameterless constructor, so a
    /// serializer or mapper can create an instance and fill any subset. Unset value-type properties
    /// keep their defaults (0, or DateTime.MinValue for DateTime), and unset strings and nullables
    /// stay null.
    /// </summary>
    public class InsertOfiOrdemServicoModel
    {
        /// <summary>
        /// Required only rejects null, and an int is never null, so this check always passes. A
        /// missing Empresa arrives as 0, which also passes Range(0, 999999). Range is inclusive:
        /// 999999 passes, while 1000000 and -1 both fail with the digit message, even though -1 has
        /// one digit.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /// <summary>
        /// Same pattern with bounds 0 to 99, so 100 is the first rejected value and 0 is accepted.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /// <summary>
        /// Accepts 0 through 9,999,999. Because 0 passes and Required cannot fail on an int,
        /// validation alone does not guarantee a nonzero order number.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("NRO_OS")]
        public int NroOs { get; set; }
        /// <summary>
        /// The literal 9_999999999 is a long, and the underscore only separates digits. There is no
        /// Range(int, int) match for it, so the Range(double, double) overload applies and the long
        /// value is compared as a double. 9,999,999,999 passes and 10,000,000,000 fails. The
        /// property has to be long because int stops at 2,147,483,647.
        /// </summary>
        [Required]
        [Range(0, 9_999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }
        /// <summary>
        /// Nullable with no Range, so null and any int, including negatives, pass validation.
        /// </summary>
        [Column("SITUACAO_OS")]
        public int? SituacaoOs { get; set; }
        /// <summary>
        /// A single-character flag. No attribute restricts which character it holds, and null is
        /// allowed; the other char? properties below behave the same way.
        /// </summary>
        [Column("SITUACAO_LANCAMENTO")]
        public char? SituacaoLancamento { get; set; }
        /// <summary>
        /// Required never fails on a non-nullable DateTime. An omitted value stays
        /// DateTime.MinValue and still passes, so callers must set it explicitly.
        /// </summary>
        [Required]
        [Column("DTA_EMISSAO")]
        public DateTime DtaEmissao { get; set; }
        /// <summary>
        /// The optional dates carry no attributes. Nothing here checks their order against
        /// DtaEmissao or against each other.
        /// </summary>
        [Column("DTA_ENCERRAMENTO")]
        public DateTime? DtaEncerramento { get; set; }
        [Column("DTA_CONCLUSAO")]
        public DateTime? DtaConclusao { get; set; }
        [Column("DTA_PROMETIDA")]
        public DateTime? DtaPrometida { get; set; }
        /// <summary>
        /// Inclusive 0 to 9999, so 10000 is rejected.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("CATEGORIA_OS")]
        public int CategoriaOs { get; set; }
        [Column("NRO_PRISMA")]
        public int? NroPrisma { get; set; }
        /// <summary>
        /// MaxLength compares string.Length, so an 8-character value passes and a 9-character one
        /// fails. Null passes, and content is not checked.
        /// </summary>
        [MaxLength(8)]
        [Column("COR_PRISMA")]
        public string CorPrisma { get; set; }
        [Column("NRO_VIRADA")]
        public int? NroVirada { get; set; }
        /// <summary>
        /// Accepts 0 through 99,999,999, so 100,000,000 fails with the 8-digit message.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("KILOMETRAGEM")]
        public int Kilometragem { get; set; }
        /// <summary>
        /// Declared double, unlike the decimal franchise amounts further down. Copying between them
        /// needs an explicit conversion.
        /// </summary>
        [Column("VAL_FRANQUIA")]
        public double? ValFranquia { get; set; }
        [Column("DESCONTO_FRANQUIA")]
        public double? DescontoFranquia { get; set; }
        [Column("OBSERVACAO_PADRAO")]
        public int? ObservacaoPadrao { get; set; }
        [Column("FONTE_PAGADORA")]
        public int? FontePagadora { get; set; }
        /// <summary>
        /// Four characters at most. Null or empty strings pass, because MaxLength does not treat
        /// empty as missing.
        /// </summary>
        [MaxLength(4)]
        [Column("TIPO_SERVICO_RALRETOR")]
        public string TipoServicoRalretor { get; set; }
        /// <summary>
        /// Each of these four service flags is a required int limited to 0 through 9. A value of 10
        /// or -1 fails with the one-digit message, and an unset flag passes as 0.
        /// </summary>
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Column("SERVICO_EXTERNO")]
        public int ServicoExterno { get; set; }
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Column("SERVICO_INTERNO")]
        public int ServicoInterno { get; set; }
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Column("SERVICO_GARANTIA")]
        public int ServicoGarantia { get; set; }
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Column("SERVICO_REVISAO")]
        public int ServicoRevisao { get; set; }
        /// <summary>
        /// The per-service end dates are optional. Nothing links each one to its Servico flag
        /// above, so a date may be present while its flag is 0.
        /// </summary>
        [Column("DTA_FIM_EXTERNO")]
        public DateTime? DtaFimExterno { get; set; }
        [Column("DTA_FIM_INTERNO")]
        public DateTime? DtaFimInterno { get; set; }
        [Column("DTA_FIM_GARANTIA")]
        public DateTime? DtaFimGarantia { get; set; }
        [Column("DTA_FIM_REVISAO")]
        public DateTime? DtaFimRevisao { get; set; }
        [Column("DTA_FIM_FRANQUIA")]
        public DateTime? DtaFimFranquia { get; set; }
        /// <summary>
        /// Follows the same 0-to-9 required-int rule as the service flags.
        /// </summary>
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Column("SITUACAO_FRANQUIA")]
        public int SituacaoFranquia { get; set; }
        [Column("NIVEL_COMBUSTIVEL")]
        public int? NivelCombustivel { get; set; }
        [Column("BRIRAZO_PECA")]
        public int? BrirazoPeca { get; set; }
        [Column("PROXIMO_SERVICO")]
        public int? ProximoServico { get; set; }
        [Column("DEPARTAMENTO_DEBITO")]
        public int? DepartamentoDebito { get; set; }
        [Column("SIT_GARANTIA")]
        public char? SitGarantia { get; set; }
        /// <summary>
        /// One of the two 400-character fields, the other being RetiradoEntregue. Length counts
        /// UTF-16 code units, so characters outside the Basic Multilingual Plane count as two.
        /// </summary>
        [MaxLength(400)]
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("CUPOM_REVISAO_LORNEREN")]
        public char? CupomRevisaoLorneren { get; set; }
        [Column("DTA_NF_REVISAO_LORNEREN")]
        public DateTime? DtaNfRevisaoLorneren { get; set; }
        [Column("CONTATO_NFREVISAO_LORNEREN")]
        public long? ContatoNfrevisaoLorneren { get; set; }
        /// <summary>
        /// Allows up to 250 characters, more than any other field except the two 400-character
        /// ones.
        /// </summary>
        [MaxLength(250)]
        [Column("MOTIVO_CANCELAMENTO")]
        public string MotivoCancelamento { get; set; }
        [Column("NRO_NFENTSERV")]
        public long? NroNfentserv { get; set; }
        [Column("GEROU_NFDESCLIVR_GARANTIA")]
        public char? GerouNfdesclivrGarantia { get; set; }
        /// <summary>
        /// Declared decimal? with no Range, so negative amounts pass validation.
        /// </summary>
        [Column("VAL_PREVISTO_SERVICO")]
        public decimal? ValPrevistoServico { get; set; }
        [Column("OS_JA_ENVIADA_GM")]
        public char? OsJaEnviadaGm { get; set; }
        /// <summary>
        /// Capped at 22 characters. Nothing else in the class constrains the format.
        /// </summary>
        [MaxLength(22)]
        [Column("RG_GARANTIA")]
        public string RgGarantia { get; set; }
        [Column("TEM_CONTRATO")]
        public char? TemContrato { get; set; }
        [Column("TIPO_MANUTENCAO")]
        public char? TipoManutencao { get; set; }
        [Column("OS_RECEITA")]
        public char? OsReceita { get; set; }
        [Column("PRIORIDADE_VEICULO")]
        public int? PrioridadeVeiculo { get; set; }
        /// <summary>
        /// Capped at 100 characters, a separate and shorter limit than the 400 on Observacao.
        /// </summary>
        [MaxLength(100)]
        [Column("OBSERVACAO_OFICINA")]
        public string ObservacaoOficina { get; set; }
        [Column("DTA_INICIO_TESTE")]
        public DateTime? DtaInicioTeste { get; set; }
        [Column("DTA_FINAL_TESTE")]
        public DateTime? DtaFinalTeste { get; set; }
        [Column("USU_RESPONSAVEL_TESTE")]
        public int? UsuResponsavelTeste { get; set; }
        [Column("CERTIF_USADOS_VW")]
        public char? CertifUsadosVw { get; set; }
        [Column("FONTE_PAGADORA_EXT")]
        public int? FontePagadoraExt { get; set; }
        [Column("FONTE_PAGADORA_REV")]
        public int? FontePagadoraRev { get; set; }
        [Column("FONTE_PAGADORA_INT")]
        public int? FontePagadoraInt { get; set; }
        [Column("FONTE_PAGADORA_GAR")]
        public int? FontePagadoraGar { get; set; }
        /// <summary>
        /// Declared decimal?, so it keeps exact base-10 amounts. No range is applied.
        /// </summary>
        [Column("VALOR_VEICULO_NFVEIC")]
        public decimal? ValorVeiculoNfveic { get; set; }
        [Column("TIPOOS_FORDCAM")]
        public char? TipoosFordcam { get; set; }
        [Column("NUMEROBO_FORDCAM")]
        public int? NumeroboFordcam { get; set; }
        /// <summary>
        /// Capped at 3 characters, like the Transacao fields below.
        /// </summary>
        [MaxLength(3)]
        [Column("MOTIVOOS_FORDCAM")]
        public string MotivoosFordcam { get; set; }
        [Column("EMITE_CUPOM_ECANCELA")]
        public char? EmiteCupomEcancela { get; set; }
        [Column("VEICULO_ENTREGUE")]
        public char? VeiculoEntregue { get; set; }
        [Column("DTA_ENTREGA_VEICULO")]
        public DateTime? DtaEntregaVeiculo { get; set; }
        [MaxLength(10)]
        [Column("AREA_ATUACAO")]
        public string AreaAtuacao { get; set; }
        [MaxLength(100)]
        [Column("RESPONSAVEL_VEICULO")]
        public string ResponsavelVeiculo { get; set; }
        [MaxLength(100)]
        [Column("NUMERO_COTEC")]
        public string NumeroCotec { get; set; }
        [MaxLength(100)]
        [Column("NUMERO_CTS")]
        public string NumeroCts { get; set; }
        [Column("KM_SAIDA")]
        public int? KmSaida { get; set; }
        [MaxLength(400)]
        [Column("RETIRADO_ENTREGUE")]
        public string RetiradoEntregue { get; set; }
        [Column("MOTIVO_OS")]
        public int? MotivoOs { get; set; }
        [Column("REVENDA_DEBITO")]
        public int? RevendaDebito { get; set; }
        [Column("NFVEICULO_OSINT")]
        public char? NfveiculoOsint { get; set; }
        /// <summary>
        /// The four authorizing-user ids are independent nullable ints. Validation does not require
        /// one when the matching Servico flag is set.
        /// </summary>
        [Column("USUARIO_AUTORIZANTE_OS_E")]
        public int? UsuarioAutorizanteOsE { get; set; }
        [Column("USUARIO_AUTORIZANTE_OS_I")]
        public int? UsuarioAutorizanteOsI { get; set; }
        [Column("USUARIO_AUTORIZANTE_OS_G")]
        public int? UsuarioAutorizanteOsG { get; set; }
        [Column("USUARIO_AUTORIZANTE_OS_R")]
        public int? UsuarioAutorizanteOsR { get; set; }
        [Column("OS_RETRABALHO")]
        public char? OsRetrabalho { get; set; }
        [Column("OS_SERV_EXPRESSO")]
        public char? OsServExpresso { get; set; }
        [Column("DTA_ALTERACAO_DBM")]
        public DateTime? DtaAlteracaoDbm { get; set; }
        [Column("ENVIADO_DBM")]
        public char? EnviadoDbm { get; set; }
        [Column("CONDICAOPAG_DIFERENTE")]
        public char? CondicaopagDiferente { get; set; }
        [Column("VAL_FRANQUIA_PECAS")]
        public decimal? ValFranquiaPecas { get; set; }
        [Column("VAL_FRANQUIA_SERVICOS")]
        public decimal? ValFranquiaServicos { get; set; }
        [Column("DTA_ULTIMA_ALTERACAO")]
        public DateTime? DtaUltimaAlteracao { get; set; }
        [Column("PECA_CAUSADORA")]
        public int? PecaCausadora { get; set; }
        [Column("CD_GRUPO_ISS_LORNEREN")]
        public long? CdGrupoIssLorneren { get; set; }
        [Column("CD_SUBGRUPO_ISS_LORNEREN")]
        public long? CdSubgrupoIssLorneren { get; set; }
        [Column("CD_SINTOMA_ISS_LORNEREN")]
        public long? CdSintomaIssLorneren { get; set; }
        /// <summary>
        /// There is one closing user and one closing date per service kind plus the franchise, each
        /// optional. Nothing pairs a user with its date.
        /// </summary>
        [Column("USU_FECHAMENTO_EXT")]
        public int? UsuFechamentoExt { get; set; }
        [Column("USU_FECHAMENTO_GAR")]
        public int? UsuFechamentoGar { get; set; }
        [Column("USU_FECHAMENTO_REV")]
        public int? UsuFechamentoRev { get; set; }
        [Column("USU_FECHAMENTO_INT")]
        public int? UsuFechamentoInt { get; set; }
        [Column("USU_FECHAMENTO_FRANQUIA")]
        public int? UsuFechamentoFranquia { get; set; }
        [Column("DTA_FECHAMENTO_EXT")]
        public DateTime? DtaFechamentoExt { get; set; }
        [Column("DTA_FECHAMENTO_GAR")]
        public DateTime? DtaFechamentoGar { get; set; }
        [Column("DTA_FECHAMENTO_REV")]
        public DateTime? DtaFechamentoRev { get; set; }
        [Column("DTA_FECHAMENTO_INT")]
        public DateTime? DtaFechamentoInt { get; set; }
        [Column("DTA_FECHAMENTO_FRANQUIA")]
        public DateTime? DtaFechamentoFranquia { get; set; }
        [Column("USU_CANCELAMENTO_OS")]
        public int? UsuCancelamentoOs { get; set; }
        [Column("DTA_CANCELAMENTO_OS")]
        public DateTime? DtaCancelamentoOs { get; set; }
        [Column("WARRANTY_STATUS")]
        public char? WarrantyStatus { get; set; }
        [Column("INDICADOR_BREAKDOWN")]
        public char? IndicadorBreakdown { get; set; }
        [Column("CORTESIA_ILS")]
        public char? CortesiaIls { get; set; }
        [Column("CLAIM_NO_ILS")]
        public int? ClaimNoIls { get; set; }
        [Column("ATUALIZADO_SAGA_ILS")]
        public char? AtualizadoSagaIls { get; set; }
        [Column("GARANTIA_BALCAO_ILS")]
        public char? GarantiaBalcaoIls { get; set; }
        [Column("TRABALHO_FOI_FEITO")]
        public char? TrabalhoFoiFeito { get; set; }
        [Column("PRIMEIRO_TESTE_RODAGEM")]
        public char? PrimeiroTesteRodagem { get; set; }
        [Column("DTA_PRIMEIRO_TESTE")]
        public DateTime? DtaPrimeiroTeste { get; set; }
        [MaxLength(70)]
        [Column("RESPONSAVEL_PRIMEIRO_TESTE")]
        public string ResponsavelPrimeiroTeste { get; set; }
        [Column("SEGUNDO_TESTE_RODAGEM")]
        public char? SegundoTesteRodagem { get; set; }
        [Column("DTA_SEGUNDO_TESTE")]
        public DateTime? DtaSegundoTeste { get; set; }
        [MaxLength(70)]
        [Column("RESPONSAVEL_SEGUNDO_TESTE")]
        public string ResponsavelSegundoTeste { get; set; }
        [Column("VEICULO_LIMPO")]
        public char? VeiculoLimpo { get; set; }
        [Column("TECNICO_RESP")]
        public int? TecnicoResp { get; set; }
        [Column("DTA_TECNICO_RESP")]
        public DateTime? DtaTecnicoResp { get; set; }
        [Column("WARRANTY_STATUS_REVISAO")]
        public char? WarrantyStatusRevisao { get; set; }
        [Column("ULTIMO_ENVIO_ILS")]
        public int? UltimoEnvioIls { get; set; }
        [Column("DTA_PREVISTA_INI_SERVICO")]
        public DateTime? DtaPrevistaIniServico { get; set; }
        [Column("DTA_EFETIVA_INI_SERVICO")]
        public DateTime? DtaEfetivaIniServico { get; set; }
        [Column("DTA_AUTORIZACAO_RENAULT")]
        public DateTime? DtaAutorizacaoRenault { get; set; }
        [Column("CLIENTE_APROVA_ORCAMENTO")]
        public char? ClienteAprovaOrcamento { get; set; }
        [Column("MECANICO_COTECH")]
        public int? MecanicoCotech { get; set; }
        [Column("SERVICO_MOBILIDADE")]
        public char? ServicoMobilidade { get; set; }
        /// <summary>
        /// The four transaction codes share a limit of 3 characters. Longer values fail, and null
        /// passes.
        /// </summary>
        [MaxLength(3)]
        [Column("TRANSACAO_EXTERNA")]
        public string TransacaoExterna { get; set; }
        [MaxLength(3)]
        [Column("TRANSACAO_REVISAO")]
        public string TransacaoRevisao { get; set; }
        [MaxLength(3)]
        [Column("TRANSACAO_GARANTIA")]
        public string TransacaoGarantia { get; set; }
        [MaxLength(3)]
        [Column("TRANSACAO_INTERNA")]
        public string TransacaoInterna { get; set; }
        [Column("MOTIVO_RETRABALHO")]
        public int? MotivoRetrabalho { get; set; }
        [Column("AGUARDA_AUTORIZ_MONTADORA")]
        public char? AguardaAutorizMontadora { get; set; }
        [Column("AGUARDA_AUTORIZ_CLIENTE")]
        public char? AguardaAutorizCliente { get; set; }
        [Column("ENVIADO_SAGA_ILS")]
        public char? EnviadoSagaIls { get; set; }
        [Column("NUMERO_REVISAO_YAMAHA")]
        public int? NumeroRevisaoYamaha { get; set; }
        [MaxLength(10)]
        [Column("CONTRATO_MVP")]
        public string ContratoMvp { get; set; }
        /// <summary>
        /// A double? with no Range, so negative or very large values pass.
        /// </summary>
        [Column("PER_RENTABILIDADE_PECAS")]
        public double? PerRentabilidadePecas { get; set; }
        [MaxLength(30)]
        [Column("CODIGO_SIEBEL")]
        public string CodigoSiebel { get; set; }
        [MaxLength(30)]
        [Column("NRO_TICKET")]
        public string NroTicket { get; set; }
        [Column("OS_ORIGEM")]
        public int? OsOrigem { get; set; }
        [Column("SERVICO_ORIGEM")]
        public int? ServicoOrigem { get; set; }
        [Column("SITUACAO_XENTRY")]
        public char? SituacaoXentry { get; set; }
        [Column("DTA_HORA_ENCERRAMENTO")]
        public DateTime? DtaHoraEncerramento { get; set; }
        [Column("USU_REABERTURA_OS")]
        public int? UsuReaberturaOs { get; set; }
        [Column("DTA_REABERTURA_OS")]
        public DateTime? DtaReaberturaOs { get; set; }
        [Column("DEPARTAMENTO_FRANQUIA_PECAS")]
        public int? DepartamentoFranquiaPecas { get; set; }
        [Column("DEPARTAMENTO_FRANQUIA_OFICINA")]
        public int? DepartamentoFranquiaOficina { get; set; }
        [Column("CTRL_EMISSAO_TIPO")]
        public char? CtrlEmissaoTipo { get; set; }
        /// <summary>
        /// The four payment-hub ids each accept up to 100 characters or null. No uniqueness is
        /// checked here.
        /// </summary>
        [MaxLength(100)]
        [Column("ID_PAYHUB_EXTERNO")]
        public string IdPayhubExterno { get; set; }
        [MaxLength(100)]
        [Column("ID_PAYHUB_INTERNO")]
        public string IdPayhubInterno { get; set; }
        [MaxLength(100)]
        [Column("ID_PAYHUB_GARANTIA")]
        public string IdPayhubGarantia { get; set; }
        [MaxLength(100)]
        [Column("ID_PAYHUB_REVISAO")]
        public string IdPayhubRevisao { get; set; }
        /// <summary>
        /// The original promised date and the change counter are plain nullable values. The class
        /// does not update them when DtaPrometida changes, and a negative count would pass.
        /// </summary>
        [Column("DTA_PROMETIDA_ORIGINAL")]
        public DateTime? DtaPrometidaOriginal { get; set; }
        [Column("QTD_ALTERACAO_DTA_PROMETIDA")]
        public int? QtdAlteracaoDtaPrometida { get; set; }
        [Column("ORDEM_PRODUCAO")]
        public char? OrdemProducao { get; set; }
        /// <summary>
        /// Declared long?, so values beyond the int range fit. No bounds are validated.
        /// </summary>
        [Column("NRO_CHECKIN")]
        public long? NroCheckin { get; set; }
        [Column("VEICULO_IMOBILIZADO")]
        public char? VeiculoImobilizado { get; set; }
        [MaxLength(6)]
        [Column("REVISAO_RIM_DRABETIX")]
        public string RevisaoRimDrabetix { get; set; }
        [Column("USUARIO_FINAL_CQ")]
        public int? UsuarioFinalCq { get; set; }
        [Column("DTA_INICIO_CQ")]
        public DateTime? DtaInicioCq { get; set; }
        [Column("DTA_FINAL_CQ")]
        public DateTime? DtaFinalCq { get; set; }
        [Column("ACOMPANHAMENTO")]
        public char? Acompanhamento { get; set; }
        [MaxLength(10)]
        [Column("COD_AUTORIZACAO")]
        public string CodAutorizacao { get; set; }
        [Column("NUM_TRANSMISSAO_AUT")]
        public int? NumTransmissaoAut { get; set; }
        [Column("DTA_TRANSMISSAO_AUT")]
        public DateTime? DtaTransmissaoAut { get; set; }
        [Column("COD_INCONVENIENTE")]
        public char? CodInconveniente { get; set; }
        /// <summary>
        /// At most 2 characters, the smallest string limit in the model.
        /// </summary>
        [MaxLength(2)]
        [Column("COD_ANOMALIA")]
        public string CodAnomalia { get; set; }
        [MaxLength(3)]
        [Column("COD_TIPO_GARANTIA")]
        public string CodTipoGarantia { get; set; }
        [Column("DTA_APROVACAO_AUT")]
        public DateTime? DtaAprovacaoAut { get; set; }
        [Column("VAL_APROVADO_AUT")]
        public decimal? ValAprovadoAut { get; set; }
        [Column("SUBSTITUIR_MOTOR")]
        public char? SubstituirMotor { get; set; }
        [Column("DIAG_ACOMP_REGIONAL")]
        public char? DiagAcompRegional { get; set; }
        [MaxLength(30)]
        [Column("DIAG_ACOMP_RESPONSAVEL")]
        public string DiagAcompResponsavel { get; set; }
        [Column("DTA_DIAG_ACOMP")]
        public DateTime? DtaDiagAcomp { get; set; }
        [Column("FAB_COMUNICADA")]
        public char? FabComunicada { get; set; }
        [MaxLength(30)]
        [Column("FAB_COMUNICADA_RESP")]
        public string FabComunicadaResp { get; set; }
        [Column("DTA_FAB_COMUNICADA")]
        public DateTime? DtaFabComunicada { get; set; }
        [Column("SERVICO_PRINCIPAL")]
        public int? ServicoPrincipal { get; set; }
        [Column("OS_RECAPAGEM_ALVODOR")]
        public char? OsRecapagemAlvodor { get; set; }
        [Column("STATUS_PORTAL_CLIENTES_RENNOTIA")]
        public char? StatusPortalClientesRennotia { get; set; }
        [Column("BOX")]
        public int? Box { get; set; }
        [Column("AGREGA_DESAGREGA")]
        public char? AgregaDesagrega { get; set; }
        [Column("OS_SAIDA_BRARITIA_IMPRESSA")]
        public char? OsSaidaBraritiaImpressa { get; set; }
        [Column("GEROU_NFPECA_GARANTIA")]
        public char? GerouNfpecaGarantia { get; set; }
        /// <summary>
        /// This group repeats the shape of the four services: a service value, an end date, an
        /// authorizing user, and a closing user and date. Here the service value is a nullable int
        /// with no Required or Range, unlike the four 0-to-9 flags.
        /// </summary>
        [Column("SERVICO_PMS_SCANIA")]
        public int? ServicoPmsScania { get; set; }
        [Column("DTA_FIM_PMS_SCANIA")]
        public DateTime? DtaFimPmsScania { get; set; }
        [Column("USUARIO_AUTORIZANTE_OS_PMS_SCA")]
        public int? UsuarioAutorizanteOsPmsSca { get; set; }
        [Column("USU_FECHAMENTO_PMS_SCANIA")]
        public int? UsuFechamentoPmsScania { get; set; }
        [Column("DTA_FECHAMENTO_PMS_SCANIA")]
        public DateTime? DtaFechamentoPmsScania { get; set; }
        [Column("DEPARTAMENTO_CREDITO")]
        public int? DepartamentoCredito { get; set; }
        [Column("DTA_ALERTA_CONCLUSAO")]
        public DateTime? DtaAlertaConclusao { get; set; }
        /// <summary>
        /// ProtocoloIntegraOsRennotia has the longest limit in the model after the 400-character fields,
        /// at 200 characters.
        /// </summary>
        [MaxLength(200)]
        [Column("PROTOCOLO_INTEGRA_OS_RENNOTIA")]
        public string ProtocoloIntegraOsRennotia { get; set; }
        /// <summary>
        /// Nullable single character with no validation.
        /// </summary>
        [Column("SCA_CWS")]
        public char? ScaCws { get; set; }
        [Column("ID_LOCAL_OPERACAO")]
        public int? IdLocalOperacao { get; set; }
        /// <summary>
        /// Both checkout fields are optional strings. Leading and trailing spaces count toward the
        /// 100 and 30 limits, because MaxLength does not trim.
        /// </summary>
        [MaxLength(100)]
        [Column("NOME_RETIRADA_CHECKOUT")]
        public string NomeRetiradaCheckout { get; set; }
        [MaxLength(30)]
        [Column("DOCUMENTO_RETIRADA_CHECKOUT")]
        public string DocumentoRetiradaCheckout { get; set; }
        [Column("INSPECAO_FINALIZADA")]
        public char? InspecaoFinalizada { get; set; }
        /// <summary>
        /// Maps to its own column, separate from NRO_PRISMA. The class does not relate the two
        /// values.
        /// </summary>
        [Column("PRISMA")]
        public int? Prisma { get; set; }
    }
}
