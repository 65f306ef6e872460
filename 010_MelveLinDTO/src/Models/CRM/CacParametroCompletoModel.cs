/*
 * Carries one record of settings as a flat set of auto-properties. Each property is bound by
 * [Column] to a database column name, so mapping code that reads
 * System.ComponentModel.DataAnnotations.Schema attributes can fill or persist it, and validation
 * through Validator can check [Required] and [MaxLength]. The class has no methods. Its only logic
 * is one alias property whose getter and setter forward to SubTipoContatoIntegTerceiros, so the
 * two names share one stored value. Most properties are nullable value types or strings, so null
 * stands for a column with no value. Only Empresa, Revenda and three char properties are value
 * types that cannot hold null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// No constructor is declared. A new instance therefore starts with 0 in Empresa and Revenda,
    /// '\0' in ResgatePropostaAberta, EnviaContatoVendBloq and ObrigaCpfCliSimplificado, and null
    /// in every other property until a caller or mapper assigns them.
    /// </summary>
    public class CacParametroCompletoModel
    {
        /// <summary>
        /// [Required] on a non-nullable int cannot fail. RequiredAttribute only rejects null and
        /// empty or whitespace strings, and an int is never null, so an unset Empresa of 0 passes
        /// Validator.TryValidateObject. Any check that the value is non-zero or points at an
        /// existing row has to happen in the calling code.
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// As with Empresa, the attribute cannot reject 0, because the property has no null state
        /// to detect.
        /// </summary>
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// HoraAlertaIni and HoraAlertaFim carry no [Range]. Validation therefore accepts any int,
        /// including negative values or a start larger than the end, and nothing in this class
        /// relates the two values to each other.
        /// </summary>
        [Column("HORA_ALERTA_INI")]
        public int? HoraAlertaIni { get; set; }

        [Column("HORA_ALERTA_FIM")]
        public int? HoraAlertaFim { get; set; }

        /// <summary>
        /// The char? properties throughout the class map single-character columns. No attribute
        /// limits which characters are allowed, so any char or null passes validation, and the
        /// meaning of each character is defined only by the code that reads these flags.
        /// </summary>
        [Column("FERIADO_NACIONAL")]
        public char? FeriadoNacional { get; set; }

        /// <summary>
        /// DtaUltNotEntN and DtaUltNotEntD form an N/D pair. The same N and D suffix pairing
        /// returns in the EnvAlerta*, DiasAlerta* and UsuAlerta* columns at the end of the class.
        /// DateTime? lets a missing date stay null instead of falling back to DateTime.MinValue.
        /// </summary>
        [Column("DTA_ULT_NOT_ENT_N")]
        public DateTime? DtaUltNotEntN { get; set; }

        [Column("DTA_ULT_NOT_ENT_D")]
        public DateTime? DtaUltNotEntD { get; set; }

        [Column("MOSTRAR_CAMPANHAS")]
        public char? MostrarCampanhas { get; set; }

        [Column("INTEGRACAO_CENTRAL_TELEFONICA")]
        public char? IntegracaoCentralTelefonica { get; set; }

        [Column("REAGENDAR_CONTATO_VENCIDO")]
        public char? ReagendarContatoVencido { get; set; }

        /// <summary>
        /// These hour counts are plain int? with no bounds. Zero, negative and very large values
        /// all validate, so a consumer that uses them as durations has to guard its own arithmetic.
        /// </summary>
        [Column("NRO_HORAS_ALERTA_RECLAMACAO")]
        public int? NroHorasAlertaReclamacao { get; set; }

        [Column("NRO_HORAS_ESCALAR_RECLAMACAO")]
        public int? NroHorasEscalarReclamacao { get; set; }

        /// <summary>
        /// [MaxLength(300)] makes Validator reject a string longer than 300 characters: 301
        /// characters fails and 300 passes. The attribute neither trims nor truncates, and null
        /// passes because MaxLengthAttribute treats null as valid. Nothing here defines how several
        /// entries would be separated inside the string.
        /// </summary>
        [MaxLength(300)]
        [Column("USUARIOS_MENSAGEM_RECLAMACAO")]
        public string UsuariosMensagemReclamacao { get; set; }

        /// <summary>
        /// The four QuestionarioPadrao* columns are long?, as are the TipoContato* and
        /// SubTipoContato* columns further down. Changing any of them to int would narrow the range
        /// of values a mapped column can deliver without failing conversion.
        /// </summary>
        [Column("QUESTIONARIO_PADRAO_MANUAL")]
        public long? QuestionarioPadraoManual { get; set; }

        [Column("QUESTIONARIO_PADRAO_OFICINA")]
        public long? QuestionarioPadraoOficina { get; set; }

        [Column("QUESTIONARIO_PADRAO_PECAS")]
        public long? QuestionarioPadraoPecas { get; set; }

        [Column("QUESTIONARIO_PADRAO_VEICULO")]
        public long? QuestionarioPadraoVeiculo { get; set; }

        /// <summary>
        /// UsuarioEmail, SenhaEmail and HostEmail are limited to 40, 20 and 50 characters.
        /// PortEmail is an int? next to them. The later SMS mail group repeats this shape with
        /// wider limits.
        /// </summary>
        [MaxLength(40)]
        [Column("USUARIO_EMAIL")]
        public string UsuarioEmail { get; set; }

        [MaxLength(20)]
        [Column("SENHA_EMAIL")]
        public string SenhaEmail { get; set; }

        [MaxLength(50)]
        [Column("HOST_EMAIL")]
        public string HostEmail { get; set; }

        /// <summary>
        /// No [Range] is applied, so a port outside 0–65535, or a negative one, still passes
        /// validation.
        /// </summary>
        [Column("PORT_EMAIL")]
        public int? PortEmail { get; set; }

        [Column("REQUISITAR_TELEFONE")]
        public char? RequisitarTelefone { get; set; }

        [Column("NRO_HORAS_BLOQUEIO_USU")]
        public int? NroHorasBloqueioUsu { get; set; }

        [Column("REGISTRAR_LIGACAO_CT")]
        public char? RegistrarLigacaoCt { get; set; }

        /// <summary>
        /// ClientePadraoCt through OrigemTrafegoCt form the Ct group. FormaContatoCt and
        /// OrigemTrafegoCt are int?, while TipoContatoCt and SubTipoContatoCt are long?. The same
        /// four columns (FormaContato, TipoContato, SubTipoContato, OrigemTrafego) repeat with the
        /// suffixes RegVis, Seg, Con, Sms, Acao, PerTroca and IntegTerceiros, and in each of those
        /// groups Forma and Origem are int? while Tipo and SubTipo are long?.
        /// </summary>
        [Column("CLIENTE_PADRAO_CT")]
        public int? ClientePadraoCt { get; set; }

        /// <summary>
        /// DesContatoCt accepts up to 100 characters; a longer string fails MaxLength validation
        /// rather than being shortened.
        /// </summary>
        [MaxLength(100)]
        [Column("DES_CONTATO_CT")]
        public string DesContatoCt { get; set; }

        [Column("FORMA_CONTATO_CT")]
        public int? FormaContatoCt { get; set; }

        [Column("TIPO_CONTATO_CT")]
        public long? TipoContatoCt { get; set; }

        [Column("SUB_TIPO_CONTATO_CT")]
        public long? SubTipoContatoCt { get; set; }

        [Column("ORIGEM_TRAFEGO_CT")]
        public int? OrigemTrafegoCt { get; set; }

        [Column("CLASSIFICA_CLIENTE_ESPECIAL")]
        public char? ClassificaClienteEspecial { get; set; }

        /// <summary>
        /// Three parallel groups with the suffixes C1, C2 and C3 hold the same nine columns:
        /// MailUsu, NroVeiculo, Marca, Modelo, PeriodoAquisicao, TipoVeiculo, LocalCompra, Condicao
        /// and Revisao. Types and limits match across the groups: 40 for MailUsu and LocalCompra,
        /// 200 for Marca and 4000 for Modelo. A change to one group's type or limit leaves the
        /// three unequal unless it is made in all of them. In C2, Marca is declared before
        /// NroVeiculo.
        /// </summary>
        [MaxLength(40)]
        [Column("MAIL_USU_C1")]
        public string MailUsuC1 { get; set; }

        [Column("NRO_VEICULO_C1")]
        public int? NroVeiculoC1 { get; set; }

        [MaxLength(200)]
        [Column("MARCA_C1")]
        public string MarcaC1 { get; set; }

        /// <summary>
        /// 4000 is the largest MaxLength in the class, and it is shared by ModeloC1, ModeloC2 and
        /// ModeloC3.
        /// </summary>
        [MaxLength(4000)]
        [Column("MODELO_C1")]
        public string ModeloC1 { get; set; }

        [Column("PERIODO_AQUISICAO_C1")]
        public int? PeriodoAquisicaoC1 { get; set; }

        [Column("TIPO_VEICULO_C1")]
        public char? TipoVeiculoC1 { get; set; }

        [MaxLength(40)]
        [Column("LOCAL_COMPRA_C1")]
        public string LocalCompraC1 { get; set; }

        [Column("CONDICAO_C1")]
        public int? CondicaoC1 { get; set; }

        [Column("REVISAO_C1")]
        public char? RevisaoC1 { get; set; }

        /// <summary>
        /// The C2 group starts here, with the same types and limits as C1.
        /// </summary>
        [MaxLength(40)]
        [Column("MAIL_USU_C2")]
        public string MailUsuC2 { get; set; }

        [MaxLength(200)]
        [Column("MARCA_C2")]
        public string MarcaC2 { get; set; }

        [Column("NRO_VEICULO_C2")]
        public int? NroVeiculoC2 { get; set; }

        [MaxLength(4000)]
        [Column("MODELO_C2")]
        public string ModeloC2 { get; set; }

        [Column("PERIODO_AQUISICAO_C2")]
        public int? PeriodoAquisicaoC2 { get; set; }

        [Column("TIPO_VEICULO_C2")]
        public char? TipoVeiculoC2 { get; set; }

        [MaxLength(40)]
        [Column("LOCAL_COMPRA_C2")]
        public string LocalCompraC2 { get; set; }

        [Column("CONDICAO_C2")]
        public int? CondicaoC2 { get; set; }

        [Column("REVISAO_C2")]
        public char? RevisaoC2 { get; set; }

        /// <summary>
        /// The C3 group starts here, with the same types and limits as C1 and C2.
        /// </summary>
        [MaxLength(40)]
        [Column("MAIL_USU_C3")]
        public string MailUsuC3 { get; set; }

        [Column("NRO_VEICULO_C3")]
        public int? NroVeiculoC3 { get; set; }

        [MaxLength(200)]
        [Column("MARCA_C3")]
        public string MarcaC3 { get; set; }

        [MaxLength(4000)]
        [Column("MODELO_C3")]
        public string ModeloC3 { get; set; }

        [Column("PERIODO_AQUISICAO_C3")]
        public int? PeriodoAquisicaoC3 { get; set; }

        [Column("TIPO_VEICULO_C3")]
        public char? TipoVeiculoC3 { get; set; }

        [MaxLength(40)]
        [Column("LOCAL_COMPRA_C3")]
        public string LocalCompraC3 { get; set; }

        [Column("CONDICAO_C3")]
        public int? CondicaoC3 { get; set; }

        [Column("REVISAO_C3")]
        public char? RevisaoC3 { get; set; }

        [Column("ALERTA_CLIENTE_RECLAMACAO")]
        public char? AlertaClienteReclamacao { get; set; }

        /// <summary>
        /// ValidadeReclamacaoCliente is an unbounded int?, so zero or negative values validate
        /// here.
        /// </summary>
        [Column("VALIDADE_RECLAMACAO_CLIENTE")]
        public int? ValidadeReclamacaoCliente { get; set; }

        [MaxLength(300)]
        [Column("USU_ALERTA_CLIENTE_RECLAMACAO")]
        public string UsuAlertaClienteReclamacao { get; set; }

        /// <summary>
        /// Four hour counts with the suffixes Frio, Morno, Quente and Super are followed later by
        /// four DiasAdiam* day counts with the same suffixes. Each suffix appears once in each set,
        /// so adding a suffix means adding a property to both sets.
        /// </summary>
        [Column("NRO_HORAS_CONTATO_FRIO")]
        public int? NroHorasContatoFrio { get; set; }

        [Column("NRO_HORAS_CONTATO_MORNO")]
        public int? NroHorasContatoMorno { get; set; }

        [Column("NRO_HORAS_CONTATO_QUENTE")]
        public int? NroHorasContatoQuente { get; set; }

        [Column("NRO_HORAS_CONTATO_SUPER")]
        public int? NroHorasContatoSuper { get; set; }

        [Column("BLOQUEAR_CONTATO_ENCERRADO")]
        public char? BloquearContatoEncerrado { get; set; }

        [Column("GERA_VISITA_SABADO")]
        public char? GeraVisitaSabado { get; set; }

        [Column("GERA_VISITA_MEIOEXPEDIENTE")]
        public char? GeraVisitaMeioexpediente { get; set; }

        [Column("DIAS_ATUALIZACAO_CLIENTE")]
        public int? DiasAtualizacaoCliente { get; set; }

        [Column("FORMA_CONTATO_REG_VIS")]
        public int? FormaContatoRegVis { get; set; }

        [Column("TIPO_CONTATO_REG_VIS")]
        public long? TipoContatoRegVis { get; set; }

        [Column("SUB_TIPO_CONTATO_REG_VIS")]
        public long? SubTipoContatoRegVis { get; set; }

        [Column("ORIGEM_TRAFEGO_REG_VIS")]
        public int? OrigemTrafegoRegVis { get; set; }

        /// <summary>
        /// Eight 300-character strings combine UsuSugestao and UsuReclamacao with Veiculos,
        /// AssisTecnica, Pecas and Financeiro. Their contents are checked only for length.
        /// </summary>
        [MaxLength(300)]
        [Column("USU_SUGESTAO_VEICULOS")]
        public string UsuSugestaoVeiculos { get; set; }

        [MaxLength(300)]
        [Column("USU_SUGESTAO_ASSIS_TECNICA")]
        public string UsuSugestaoAssisTecnica { get; set; }

        [MaxLength(300)]
        [Column("USU_SUGESTAO_PECAS")]
        public string UsuSugestaoPecas { get; set; }

        [MaxLength(300)]
        [Column("USU_SUGESTAO_FINANCEIRO")]
        public string UsuSugestaoFinanceiro { get; set; }

        [MaxLength(300)]
        [Column("USU_RECLAMACAO_VEICULOS")]
        public string UsuReclamacaoVeiculos { get; set; }

        [MaxLength(300)]
        [Column("USU_RECLAMACAO_ASSIS_TECNICA")]
        public string UsuReclamacaoAssisTecnica { get; set; }

        [MaxLength(300)]
        [Column("USU_RECLAMACAO_PECAS")]
        public string UsuReclamacaoPecas { get; set; }

        [MaxLength(300)]
        [Column("USU_RECLAMACAO_FINANCEIRO")]
        public string UsuReclamacaoFinanceiro { get; set; }

        [Column("DIAS_RECEPCAO")]
        public int? DiasRecepcao { get; set; }

        /// <summary>
        /// The DiasAdiam* counterparts of the NroHorasContato* columns above carry no bounds
        /// either; negative day counts validate.
        /// </summary>
        [Column("DIAS_ADIAM_FRIO")]
        public int? DiasAdiamFrio { get; set; }

        [Column("DIAS_ADIAM_MORNO")]
        public int? DiasAdiamMorno { get; set; }

        [Column("DIAS_ADIAM_QUENTE")]
        public int? DiasAdiamQuente { get; set; }

        [Column("DIAS_ADIAM_SUPER")]
        public int? DiasAdiamSuper { get; set; }

        [Column("BLOQUEIO_CONTATO_POR_CLIENTE")]
        public char? BloqueioContatoPorCliente { get; set; }

        [Column("VINCULAR_AGENDAS")]
        public char? VincularAgendas { get; set; }

        [Column("REQUISITAR_CATEGORIA")]
        public char? RequisitarCategoria { get; set; }

        /// <summary>
        /// CategoriaPadrao is an int? with no link to RequisitarCategoria in this class; any
        /// pairing of the two is up to the reading code.
        /// </summary>
        [Column("CATEGORIA_PADRAO")]
        public int? CategoriaPadrao { get; set; }

        [Column("HABILITAR_RESGATE")]
        public char? HabilitarResgate { get; set; }

        [MaxLength(100)]
        [Column("DEPARTAMENTO_RESGATE")]
        public string DepartamentoResgate { get; set; }

        [Column("HABILITAR_COPIA_CONTATO")]
        public char? HabilitarCopiaContato { get; set; }

        [Column("USA_SISTEMA_SOMATEL")]
        public char? UsaSistemaSomatel { get; set; }

        [Column("AVISA_DONO_CONTATO")]
        public char? AvisaDonoContato { get; set; }

        [Column("TROCA_VENDEDOR_POSVENDA")]
        public char? TrocaVendedorPosvenda { get; set; }

        [Column("CPF_SEM_RG_PROSPECT")]
        public char? CpfSemRgProspect { get; set; }

        /// <summary>
        /// TipoAtendimento is long?, like the TipoContato* columns, and has no bounds.
        /// </summary>
        [Column("TIPO_ATENDIMENTO")]
        public long? TipoAtendimento { get; set; }

        [Column("TIPO_CONTATO_SEG")]
        public long? TipoContatoSeg { get; set; }

        [Column("SUB_TIPO_CONTATO_SEG")]
        public long? SubTipoContatoSeg { get; set; }

        [Column("FORMA_CONTATO_SEG")]
        public int? FormaContatoSeg { get; set; }

        [Column("ORIGEM_TRAFEGO_SEG")]
        public int? OrigemTrafegoSeg { get; set; }

        [Column("TIPO_CONTATO_CON")]
        public long? TipoContatoCon { get; set; }

        [Column("SUB_TIPO_CONTATO_CON")]
        public long? SubTipoContatoCon { get; set; }

        [Column("FORMA_CONTATO_CON")]
        public int? FormaContatoCon { get; set; }

        [Column("ORIGEM_TRAFEGO_CON")]
        public int? OrigemTrafegoCon { get; set; }

        /// <summary>
        /// EnviarMensagemSms is followed by ten char? flags, from SmsAberturaOs through SmsAgenda.
        /// Each flag has a long? partner with the Carta suffix, declared in the same order from
        /// SmsAberturaOsCarta through SmsAgendaCarta. SmsEntregaVei and SmsEntregaVeiCarta further
        /// down extend the same flag-plus-Carta pairing.
        /// </summary>
        [Column("ENVIAR_MENSAGEM_SMS")]
        public char? EnviarMensagemSms { get; set; }

        [Column("SMS_ABERTURA_OS")]
        public char? SmsAberturaOs { get; set; }

        [Column("SMS_INICIO_OS")]
        public char? SmsInicioOs { get; set; }

        [Column("SMS_CONCLUSAO_OS")]
        public char? SmsConclusaoOs { get; set; }

        [Column("SMS_PECA_REQ")]
        public char? SmsPecaReq { get; set; }

        [Column("SMS_ORCAMENTO")]
        public char? SmsOrcamento { get; set; }

        [Column("SMS_SEGURO")]
        public char? SmsSeguro { get; set; }

        [Column("SMS_REVISAO")]
        public char? SmsRevisao { get; set; }

        [Column("SMS_ANIVER")]
        public char? SmsAniver { get; set; }

        [Column("SMS_RECALL")]
        public char? SmsRecall { get; set; }

        [Column("SMS_AGENDA")]
        public char? SmsAgenda { get; set; }

        /// <summary>
        /// The Carta columns list the same ten names in the same order as the flags above, so the
        /// nth flag pairs with the nth Carta column.
        /// </summary>
        [Column("SMS_ABERTURA_OS_CARTA")]
        public long? SmsAberturaOsCarta { get; set; }

        [Column("SMS_INICIO_OS_CARTA")]
        public long? SmsInicioOsCarta { get; set; }

        [Column("SMS_CONCLUSAO_OS_CARTA")]
        public long? SmsConclusaoOsCarta { get; set; }

        [Column("SMS_PECA_REQ_CARTA")]
        public long? SmsPecaReqCarta { get; set; }

        [Column("SMS_ORCAMENTO_CARTA")]
        public long? SmsOrcamentoCarta { get; set; }

        [Column("SMS_SEGURO_CARTA")]
        public long? SmsSeguroCarta { get; set; }

        [Column("SMS_REVISAO_CARTA")]
        public long? SmsRevisaoCarta { get; set; }

        [Column("SMS_ANIVER_CARTA")]
        public long? SmsAniverCarta { get; set; }

        [Column("SMS_RECALL_CARTA")]
        public long? SmsRecallCarta { get; set; }

        [Column("SMS_AGENDA_CARTA")]
        public long? SmsAgendaCarta { get; set; }

        /// <summary>
        /// SmsAgendaTempo is an int? with no unit or bounds expressed in this class.
        /// </summary>
        [Column("SMS_AGENDA_TEMPO")]
        public int? SmsAgendaTempo { get; set; }

        [Column("FORMA_CONTATO_SMS")]
        public int? FormaContatoSms { get; set; }

        [Column("TIPO_CONTATO_SMS")]
        public long? TipoContatoSms { get; set; }

        [Column("SUB_TIPO_CONTATO_SMS")]
        public long? SubTipoContatoSms { get; set; }

        [Column("ORIGEM_TRAFEGO_SMS")]
        public int? OrigemTrafegoSms { get; set; }

        /// <summary>
        /// PaisCelularPadrao and FrequenciaSms are unbounded int? values; zero and negatives
        /// validate.
        /// </summary>
        [Column("PAIS_CELULAR_PADRAO")]
        public int? PaisCelularPadrao { get; set; }

        [Column("FREQUENCIA_SMS")]
        public int? FrequenciaSms { get; set; }

        /// <summary>
        /// Four more char? flags (SmsOsInterna, SmsOsExterna, SmsOsRevisao, SmsOsGarantia) have no
        /// Carta partner, unlike the earlier SMS flags.
        /// </summary>
        [Column("SMS_OS_INTERNA")]
        public char? SmsOsInterna { get; set; }

        [Column("SMS_OS_EXTERNA")]
        public char? SmsOsExterna { get; set; }

        [Column("SMS_OS_REVISAO")]
        public char? SmsOsRevisao { get; set; }

        [Column("SMS_OS_GARANTIA")]
        public char? SmsOsGarantia { get; set; }

        /// <summary>
        /// The SMS mail settings mirror UsuarioEmail, SenhaEmail, HostEmail and PortEmail with
        /// wider limits: 100 for UsuarioEmailSms against 40, and 50 for SenhaEmailSms against 20.
        /// ServidorEmailSms keeps the same 50 as HostEmail, and PortaEmailSms has no [Range].
        /// </summary>
        [MaxLength(100)]
        [Column("USUARIO_EMAIL_SMS")]
        public string UsuarioEmailSms { get; set; }

        [MaxLength(50)]
        [Column("SENHA_EMAIL_SMS")]
        public string SenhaEmailSms { get; set; }

        [MaxLength(50)]
        [Column("SERVIDOR_EMAIL_SMS")]
        public string ServidorEmailSms { get; set; }

        [Column("PORTA_EMAIL_SMS")]
        public int? PortaEmailSms { get; set; }

        /// <summary>
        /// EmailSms allows 200 characters, a separate limit from UsuarioEmailSms.
        /// </summary>
        [MaxLength(200)]
        [Column("EMAIL_SMS")]
        public string EmailSms { get; set; }

        [Column("MULTIPLAS_RESPOSTAS")]
        public char? MultiplasRespostas { get; set; }

        [MaxLength(200)]
        [Column("USUARIO_RESGATE")]
        public string UsuarioResgate { get; set; }

        [Column("OBRIGATORIO_PROVIDENCIA_PALM")]
        public char? ObrigatorioProvidenciaPalm { get; set; }

        [Column("UTILIZA_TELA_EST_INTERMEDIARIO")]
        public char? UtilizaTelaEstIntermediario { get; set; }

        [Column("DIGITRO_UTILIZA_INTEGRACAO")]
        public char? DigitroUtilizaIntegracao { get; set; }

        [Column("CLIENTE_INATIVO_DIF")]
        public char? ClienteInativoDif { get; set; }

        /// <summary>
        /// Four numbered bands, 1 to 4, each have a QtdDiasInaIni, a QtdDiasInaFim and a
        /// 50-character CorDiasIna string. Nothing here enforces Ini &lt;= Fim or keeps bands from
        /// overlapping. For example, Ini1 = 0, Fim1 = 30, Ini2 = 20 and Fim2 = 60 all validate, so
        /// any consumer that picks a band for a day count has to decide how days 20 to 30 are
        /// matched.
        /// </summary>
        [Column("QTD_DIAS_INA_INI_1")]
        public int? QtdDiasInaIni1 { get; set; }

        [Column("QTD_DIAS_INA_FIM_1")]
        public int? QtdDiasInaFim1 { get; set; }

        [MaxLength(50)]
        [Column("COR_DIAS_INA_1")]
        public string CorDiasIna1 { get; set; }

        [Column("QTD_DIAS_INA_INI_2")]
        public int? QtdDiasInaIni2 { get; set; }

        [Column("QTD_DIAS_INA_FIM_2")]
        public int? QtdDiasInaFim2 { get; set; }

        [MaxLength(50)]
        [Column("COR_DIAS_INA_2")]
        public string CorDiasIna2 { get; set; }

        [Column("QTD_DIAS_INA_INI_3")]
        public int? QtdDiasInaIni3 { get; set; }

        [Column("QTD_DIAS_INA_FIM_3")]
        public int? QtdDiasInaFim3 { get; set; }

        [MaxLength(50)]
        [Column("COR_DIAS_INA_3")]
        public string CorDiasIna3 { get; set; }

        [Column("QTD_DIAS_INA_INI_4")]
        public int? QtdDiasInaIni4 { get; set; }

        [Column("QTD_DIAS_INA_FIM_4")]
        public int? QtdDiasInaFim4 { get; set; }

        [MaxLength(50)]
        [Column("COR_DIAS_INA_4")]
        public string CorDiasIna4 { get; set; }

        /// <summary>
        /// UsuarioMktPerseguicao is an int?, while most user-related columns in the class are
        /// strings with length limits. Values here are not checked against any list.
        /// </summary>
        [Column("USUARIO_MKT_PERSEGUICAO")]
        public int? UsuarioMktPerseguicao { get; set; }

        [Column("NRO_HORAS_MKT_PERSEGUICAO")]
        public int? NroHorasMktPerseguicao { get; set; }

        /// <summary>
        /// RemetenteEmail allows 40 characters and carries no email-format attribute, so any string
        /// up to that length validates.
        /// </summary>
        [MaxLength(40)]
        [Column("REMETENTE_EMAIL")]
        public string RemetenteEmail { get; set; }

        [Column("DIAS_TROCA_VEICULO")]
        public int? DiasTrocaVeiculo { get; set; }

        [Column("MOSTRA_REVISOES_ABERTURA_OS")]
        public char? MostraRevisoesAberturaOs { get; set; }

        /// <summary>
        /// The Agenda* group holds two long? columns (AgendaTipoContato and AgendaSubTipoContato)
        /// and int? columns for three Forma values (Ativo, Receptivo, Presen) and three Ori values
        /// (Ativo, Receptivo, Presencial).
        /// </summary>
        [Column("AGENDA_TIPO_CONTATO")]
        public long? AgendaTipoContato { get; set; }

        [Column("AGENDA_SUB_TIPO_CONTATO")]
        public long? AgendaSubTipoContato { get; set; }

        [Column("AGENDA_FORMA_ATIVO")]
        public int? AgendaFormaAtivo { get; set; }

        [Column("AGENDA_FORMA_RECEPTIVO")]
        public int? AgendaFormaReceptivo { get; set; }

        [Column("AGENDA_FORMA_PRESEN")]
        public int? AgendaFormaPresen { get; set; }

        [Column("AGENDA_ORI_ATIVO")]
        public int? AgendaOriAtivo { get; set; }

        [Column("AGENDA_ORI_RECEPTIVO")]
        public int? AgendaOriReceptivo { get; set; }

        [Column("AGENDA_ORI_PRESENCIAL")]
        public int? AgendaOriPresencial { get; set; }

        [Column("AGENDA_CLIENTE_NAOIDENTIFICADO")]
        public int? AgendaClienteNaoidentificado { get; set; }

        /// <summary>
        /// InteressesPorContato is an unbounded int?. BloqueiaQtdInteresse is a separate flag, and
        /// this class does not tie the two together.
        /// </summary>
        [Column("INTERESSES_POR_CONTATO")]
        public int? InteressesPorContato { get; set; }

        [Column("BLOQUEIA_QTD_INTERESSE")]
        public char? BloqueiaQtdInteresse { get; set; }

        [Column("TIPO_CONTATO_ACAO")]
        public long? TipoContatoAcao { get; set; }

        [Column("SUB_TIPO_CONTATO_ACAO")]
        public long? SubTipoContatoAcao { get; set; }

        [Column("FORMA_CONTATO_ACAO")]
        public int? FormaContatoAcao { get; set; }

        [Column("ORIGEM_TRAFEGO_ACAO")]
        public int? OrigemTrafegoAcao { get; set; }

        [Column("TIPO_CLIENTE")]
        public char? TipoCliente { get; set; }

        [Column("USA_PERIODO_TROCA")]
        public char? UsaPeriodoTroca { get; set; }

        /// <summary>
        /// KmAntTroca, DiasAntTroca, KmAgendaCliente, DiasAgendaCliente and PerMinAgendaTroca are
        /// unbounded int? values, so zero or negative distances and periods validate.
        /// </summary>
        [Column("KM_ANT_TROCA")]
        public int? KmAntTroca { get; set; }

        [Column("DIAS_ANT_TROCA")]
        public int? DiasAntTroca { get; set; }

        [Column("KM_AGENDA_CLIENTE")]
        public int? KmAgendaCliente { get; set; }

        [Column("DIAS_AGENDA_CLIENTE")]
        public int? DiasAgendaCliente { get; set; }

        [MaxLength(300)]
        [Column("USU_AVISO_ERROAGENDAMENTO")]
        public string UsuAvisoErroagendamento { get; set; }

        [Column("PER_MIN_AGENDA_TROCA")]
        public int? PerMinAgendaTroca { get; set; }

        [Column("AGENDA_MOTIVO_FEC_CONTATO")]
        public int? AgendaMotivoFecContato { get; set; }

        [Column("AGENDA_MOTIVO_AGEN_FILIAL")]
        public int? AgendaMotivoAgenFilial { get; set; }

        [Column("TIPO_CONTATO_PER_TROCA")]
        public long? TipoContatoPerTroca { get; set; }

        [Column("SUB_TIPO_CONTATO_PER_TROCA")]
        public long? SubTipoContatoPerTroca { get; set; }

        [Column("FORMA_CONTATO_PER_TROCA")]
        public int? FormaContatoPerTroca { get; set; }

        [Column("ORIGEM_TRAFEGO_PER_TROCA")]
        public int? OrigemTrafegoPerTroca { get; set; }

        [Column("REAGENDAR_CONTATO_FECHADO")]
        public char? ReagendarContatoFechado { get; set; }

        /// <summary>
        /// UtilizaSslEmail and RequerTlsEmail are independent char? flags, and nothing here
        /// prevents both, either or neither from being set.
        /// </summary>
        [Column("UTILIZA_SSL_EMAIL")]
        public char? UtilizaSslEmail { get; set; }

        [Column("AVISA_VENDEDOR_CLI_OFI")]
        public char? AvisaVendedorCliOfi { get; set; }

        [MaxLength(300)]
        [Column("USUARIOS_ALERTA_OS")]
        public string UsuariosAlertaOs { get; set; }

        [Column("ENVIAR_MSG_RECLAMACAO")]
        public char? EnviarMsgReclamacao { get; set; }

        [Column("PROVEDOR_SMS")]
        public char? ProvedorSms { get; set; }

        [Column("UTILIZA_OFFICE_365")]
        public char? UtilizaOffice365 { get; set; }

        /// <summary>
        /// Six Rse* strings share a 100-character limit. RseQuestionarioPadrao, right after them,
        /// is a long? like the QuestionarioPadrao* columns.
        /// </summary>
        [MaxLength(100)]
        [Column("RSE_QUESTIONARIO")]
        public string RseQuestionario { get; set; }

        [MaxLength(100)]
        [Column("RSE_FORMATEL")]
        public string RseFormatel { get; set; }

        [MaxLength(100)]
        [Column("RSE_FORMAWEB")]
        public string RseFormaweb { get; set; }

        [MaxLength(100)]
        [Column("RSE_FORMAPRE")]
        public string RseFormapre { get; set; }

        [MaxLength(100)]
        [Column("RSE_ORIGEMLEAD")]
        public string RseOrigemlead { get; set; }

        [MaxLength(100)]
        [Column("RSE_ORIGEMOFICINA")]
        public string RseOrigemoficina { get; set; }

        [Column("RSE_QUESTIONARIO_PADRAO")]
        public long? RseQuestionarioPadrao { get; set; }

        [Column("SMS_ENTREGA_VEI")]
        public char? SmsEntregaVei { get; set; }

        [Column("SMS_ENTREGA_VEI_CARTA")]
        public long? SmsEntregaVeiCarta { get; set; }

        /// <summary>
        /// ResgateTempoLimite, and NroMinutosResgate below, are unbounded int? values with no unit
        /// stated here.
        /// </summary>
        [Column("RESGATE_TEMPO_LIMITE")]
        public int? ResgateTempoLimite { get; set; }

        [Column("PESQ_CONTATO_OUTRAS_REV")]
        public char? PesqContatoOutrasRev { get; set; }

        [Column("SMS_ENTREGA_HORA")]
        public DateTime? SmsEntregaHora { get; set; }

        [MaxLength(200)]
        [Column("RESGATE_FORMA_CONTATO")]
        public string ResgateFormaContato { get; set; }

        /// <summary>
        /// UrlServicoSms has no [Url] attribute, so any string up to 100 characters passes
        /// validation whether or not it parses as a URI.
        /// </summary>
        [MaxLength(100)]
        [Column("URL_SERVICO_SMS")]
        public string UrlServicoSms { get; set; }

        [Column("UTILIZA_SMS_INTERATIVO_AGENDA")]
        public char? UtilizaSmsInterativoAgenda { get; set; }

        /// <summary>
        /// InteratividadeAgendaL1 through L5 each allow 400 characters. L5 is declared after
        /// InteratividadeAgendaUrlret, which allows only 100.
        /// </summary>
        [MaxLength(400)]
        [Column("INTERATIVIDADE_AGENDA_L1")]
        public string InteratividadeAgendaL1 { get; set; }

        [MaxLength(400)]
        [Column("INTERATIVIDADE_AGENDA_L2")]
        public string InteratividadeAgendaL2 { get; set; }

        [MaxLength(400)]
        [Column("INTERATIVIDADE_AGENDA_L3")]
        public string InteratividadeAgendaL3 { get; set; }

        [MaxLength(400)]
        [Column("INTERATIVIDADE_AGENDA_L4")]
        public string InteratividadeAgendaL4 { get; set; }

        [MaxLength(100)]
        [Column("INTERATIVIDADE_AGENDA_URLRET")]
        public string InteratividadeAgendaUrlret { get; set; }

        [MaxLength(400)]
        [Column("INTERATIVIDADE_AGENDA_L5")]
        public string InteratividadeAgendaL5 { get; set; }

        [Column("NRO_MINUTOS_RESGATE")]
        public int? NroMinutosResgate { get; set; }

        /// <summary>
        /// This is one of three char properties that cannot be null, together with
        /// EnviaContatoVendBloq and ObrigaCpfCliSimplificado. [Required] does not reject the
        /// default '\0', because RequiredAttribute only fails on null or on empty or whitespace
        /// strings. A freshly constructed instance therefore passes validation with '\0' here.
        /// </summary>
        [Required]
        [Column("RESGATE_PROPOSTA_ABERTA")]
        public char ResgatePropostaAberta { get; set; }

        [Column("ABERTURA_PROPOSTA")]
        public char? AberturaProposta { get; set; }

        [Column("INF_JUST_ENCER_POS_VENDA")]
        public char? InfJustEncerPosVenda { get; set; }

        [Column("MOTIVO_PADRAO_PESQUISA")]
        public int? MotivoPadraoPesquisa { get; set; }

        [MaxLength(300)]
        [Column("USUARIO_PESQUISA_RECLAME")]
        public string UsuarioPesquisaReclame { get; set; }

        /// <summary>
        /// Non-nullable for the same reason as ResgatePropostaAberta, and [Required] likewise
        /// accepts '\0'.
        /// </summary>
        [Required]
        [Column("ENVIA_CONTATO_VEND_BLOQ")]
        public char EnviaContatoVendBloq { get; set; }

        /// <summary>
        /// ResgateTiposInteresse is capped at 20 characters, much shorter than the other list-like
        /// strings in the class.
        /// </summary>
        [MaxLength(20)]
        [Column("RESGATE_TIPOS_INTERESSE")]
        public string ResgateTiposInteresse { get; set; }

        [Column("NRO_TENTATIVAS")]
        public int? NroTentativas { get; set; }

        [Column("MOTIVO_CANCELAMENTO_PESQUISA")]
        public int? MotivoCancelamentoPesquisa { get; set; }

        [Column("CONTATO_BALCAO")]
        public char? ContatoBalcao { get; set; }

        [Column("CONTATO_OFICINA")]
        public char? ContatoOficina { get; set; }

        /// <summary>
        /// NotaMinimaRec carries no [Range], so any int, including negatives, is accepted.
        /// </summary>
        [Column("NOTA_MINIMA_REC")]
        public int? NotaMinimaRec { get; set; }

        [Column("OBRIGA_TESTDRIVE_ATENDIMENTO")]
        public char? ObrigaTestdriveAtendimento { get; set; }

        /// <summary>
        /// The three Faa* columns are long?, matching the QuestionarioPadrao* columns.
        /// </summary>
        [Column("FAA_QUESTIONARIO_RESGATE")]
        public long? FaaQuestionarioResgate { get; set; }

        [Column("FAA_QUESTAO_RESG_AVAL_VEND")]
        public long? FaaQuestaoResgAvalVend { get; set; }

        [Column("FAA_QUESTAO_RESG_BESTDRIVE")]
        public long? FaaQuestaoResgBestdrive { get; set; }

        [Column("OBRIGA_QUESTIONARIO_ATEND")]
        public char? ObrigaQuestionarioAtend { get; set; }

        [Column("STATUS_CONTATO_CANC_PESQUISA")]
        public int? StatusContatoCancPesquisa { get; set; }

        [MaxLength(400)]
        [Column("DESCRICAO_NOVO_CONTATO_FAA")]
        public string DescricaoNovoContatoFaa { get; set; }

        [Column("RESGATE_TIPO_CONTAGEM")]
        public int? ResgateTipoContagem { get; set; }

        [Column("RESGATE_NAODEVOLVER_SEM_PROV")]
        public char? ResgateNaodevolverSemProv { get; set; }

        [Column("OBRIGA_MOTIVO_NAOVENDA")]
        public char? ObrigaMotivoNaovenda { get; set; }

        [Column("ORIGEM_TRAFEGO_INTEGRACAO")]
        public int? OrigemTrafegoIntegracao { get; set; }

        [Column("ORIGEM_TRAFEGO_ICARROS")]
        public int? OrigemTrafegoIcarros { get; set; }

        [Column("ENVIAR_RESGATE_GERENTE")]
        public char? EnviarResgateGerente { get; set; }

        [Column("ENVIAR_RESGATE_MESMO_DEPTO")]
        public char? EnviarResgateMesmoDepto { get; set; }

        [Column("TRANSFERIR_CONTATO_AGENDA")]
        public char? TransferirContatoAgenda { get; set; }

        [Column("AGENDA_MOTIVO_TRANSFER_CONTATO")]
        public int? AgendaMotivoTransferContato { get; set; }

        [Column("MOTIVO_ACAO_CORRETIVA")]
        public char? MotivoAcaoCorretiva { get; set; }

        [Column("RESGATE_AUTOMATICO_SERVICO")]
        public char? ResgateAutomaticoServico { get; set; }

        [Column("INTEGRACAO_CT_PROGRAMAS_EXT")]
        public char? IntegracaoCtProgramasExt { get; set; }

        [Column("ORIGEM_TRAFEGO_LEADVW")]
        public int? OrigemTrafegoLeadvw { get; set; }

        [Column("UTILIZA_INTEGRACAO_LEADVW")]
        public char? UtilizaIntegracaoLeadvw { get; set; }

        [Column("SEGMENTO_PADRAO")]
        public int? SegmentoPadrao { get; set; }

        [Column("FECHAR_CONTATO_CRM")]
        public char? FecharContatoCrm { get; set; }

        [MaxLength(400)]
        [Column("USUARIOS_NOTIF_CONTATO_VEI")]
        public string UsuariosNotifContatoVei { get; set; }

        [MaxLength(400)]
        [Column("USUARIOS_NOTIF_CONTATO_OFI")]
        public string UsuariosNotifContatoOfi { get; set; }

        /// <summary>
        /// Non-nullable char with [Required], so an unset value of '\0' still validates, as with
        /// ResgatePropostaAberta.
        /// </summary>
        [Required]
        [Column("OBRIGA_CPF_CLI_SIMPLIFICADO")]
        public char ObrigaCpfCliSimplificado { get; set; }

        [Column("DIAS_LIMITE_PROXIMO_CONTATO")]
        public int? DiasLimiteProximoContato { get; set; }

        /// <summary>
        /// DtaBaseContatos is nullable, and UtilizaDtaBaseVendedor is a separate flag; this class
        /// does not require one when the other is set.
        /// </summary>
        [Column("DTA_BASE_CONTATOS")]
        public DateTime? DtaBaseContatos { get; set; }

        [Column("UTILIZA_DTA_BASE_VENDEDOR")]
        public char? UtilizaDtaBaseVendedor { get; set; }

        [Column("CONTABILIZA_CONTATOS_TEL")]
        public char? ContabilizaContatosTel { get; set; }

        /// <summary>
        /// ResgateListaUsuariosIgnorar allows 1000 characters, the largest limit outside the
        /// Modelo* columns. This class does not define how entries inside the string are separated.
        /// </summary>
        [MaxLength(1000)]
        [Column("RESGATE_LISTA_USUARIOS_IGNORAR")]
        public string ResgateListaUsuariosIgnorar { get; set; }

        [Column("RESGATE_AUTOMATICO")]
        public char? ResgateAutomatico { get; set; }

        /// <summary>
        /// AtualizaContatosAutom has three sibling flags with the suffixes A, F and T, all
        /// independent char? values.
        /// </summary>
        [Column("ATUALIZA_CONTATOS_AUTOM")]
        public char? AtualizaContatosAutom { get; set; }

        [Column("ATUALIZA_CONTATOS_AUTOM_A")]
        public char? AtualizaContatosAutomA { get; set; }

        [Column("ATUALIZA_CONTATOS_AUTOM_F")]
        public char? AtualizaContatosAutomF { get; set; }

        [Column("ATUALIZA_CONTATOS_AUTOM_T")]
        public char? AtualizaContatosAutomT { get; set; }

        [Column("UTILIZAR_NRO_CONTATOS")]
        public char? UtilizarNroContatos { get; set; }

        [Column("USUARIO_NOVO_CONTATO")]
        public char? UsuarioNovoContato { get; set; }

        /// <summary>
        /// VendedoresSemBloquearRamal allows 300 characters and is checked only for length.
        /// </summary>
        [MaxLength(300)]
        [Column("VENDEDORES_SEM_BLOQUEAR_RAMAL")]
        public string VendedoresSemBloquearRamal { get; set; }

        [Column("CRIAR_PROVIDENCIA_EMAIL")]
        public char? CriarProvidenciaEmail { get; set; }

        [Column("CLIENTE_NAO_IDENTIFICADO")]
        public int? ClienteNaoIdentificado { get; set; }

        [Column("REQUER_TLS_EMAIL")]
        public char? RequerTlsEmail { get; set; }

        /// <summary>
        /// The three UsuariosNotif* strings here share the 400 limit of UsuariosNotifContatoVei and
        /// UsuariosNotifContatoOfi above.
        /// </summary>
        [MaxLength(400)]
        [Column("USUARIOS_NOTIF_CONTATO_USU")]
        public string UsuariosNotifContatoUsu { get; set; }

        [MaxLength(400)]
        [Column("USUARIOS_NOTIF_NOVA_FICHA")]
        public string UsuariosNotifNovaFicha { get; set; }

        [MaxLength(400)]
        [Column("USUARIOS_NOTIF_OFI_EXTRA")]
        public string UsuariosNotifOfiExtra { get; set; }

        [Column("GRAVAR_PROV_RETORNO_CLIENTE")]
        public char? GravarProvRetornoCliente { get; set; }

        [Column("INICIATIVA_CONTATO_RECEPTIVO")]
        public char? IniciativaContatoReceptivo { get; set; }

        /// <summary>
        /// The IntegTerceiros group adds UsuarioIntegTerceiros and DepartamentoIntegTerceiros to
        /// the usual Forma, Tipo, SubTipo and Origem columns.
        /// </summary>
        [Column("USUARIO_INTEG_TERCEIROS")]
        public int? UsuarioIntegTerceiros { get; set; }

        [Column("DEPARTAMENTO_INTEG_TERCEIROS")]
        public int? DepartamentoIntegTerceiros { get; set; }

        [Column("ORIGEM_TRAFEGO_INTEG_TERCEIROS")]
        public int? OrigemTrafegoIntegTerceiros { get; set; }

        [Column("TIPO_CONTATO_INTEG_TERCEIROS")]
        public long? TipoContatoIntegTerceiros { get; set; }

        /// <summary>
        /// This property is the one that carries the SUB_TIPO_CONTATO_INTEG_TER column. Its column
        /// name is shorter than the property name, unlike its siblings, whose column names end in
        /// INTEG_TERCEIROS. The alias SubTipoContatoIntegTer below reads and writes this same
        /// property, so there is one stored value.
        /// </summary>
        [Column("SUB_TIPO_CONTATO_INTEG_TER")]
        public long? SubTipoContatoIntegTerceiros { get; set; }

        [Column("FORMA_CONTATO_INTEG_TERCEIROS")]
        public int? FormaContatoIntegTerceiros { get; set; }

        /// <summary>
        /// [NotMapped] excludes this alias from mapping code that honors the attribute, so the
        /// column is bound once, through SubTipoContatoIntegTerceiros, even though both properties
        /// carry the same [Column] name. Both names expose the same value: setting
        /// SubTipoContatoIntegTer to 5 makes SubTipoContatoIntegTerceiros 5, and setting either to
        /// null clears both. Removing [NotMapped] would bind two properties to one column name.
        /// </summary>
        [NotMapped]
        [Column("SUB_TIPO_CONTATO_INTEG_TER")]
        public long? SubTipoContatoIntegTer
        {
            get => SubTipoContatoIntegTerceiros;
            set => SubTipoContatoIntegTerceiros = value;
        }

        /// <summary>
        /// The recall and revision SMS counts and intervals are long? with no bounds. Zero or
        /// negative counts and day intervals validate.
        /// </summary>
        [Column("QTD_ENVIO_SMS_RECALL")]
        public long? QtdEnvioSmsRecall { get; set; }

        [Column("INTERVALO_DIAS_SMS_RECALL")]
        public long? IntervaloDiasSmsRecall { get; set; }

        [Column("INICIO_ENVIO_SMS_REVISAO")]
        public long? InicioEnvioSmsRevisao { get; set; }

        [Column("QTD_ENVIO_SMS_REVISAO")]
        public long? QtdEnvioSmsRevisao { get; set; }

        [Column("INTERVALO_DIAS_SMS_REVISAO")]
        public long? IntervaloDiasSmsRevisao { get; set; }

        /// <summary>
        /// The N and D alert groups mirror each other. Each has an EnvAlertaEntVeic char?, a
        /// DiasAlertaEntVeic long?, a UsuAlertaEntVeic string and an EnvAlertaRespEntrega char?,
        /// matching the DtaUltNotEntN and DtaUltNotEntD pair near the top.
        /// </summary>
        [Column("ENV_ALERTA_ENT_VEIC_N")]
        public char? EnvAlertaEntVeicN { get; set; }

        [Column("DIAS_ALERTA_ENT_VEIC_N")]
        public long? DiasAlertaEntVeicN { get; set; }

        /// <summary>
        /// UsuAlertaEntVeicN and UsuAlertaEntVeicD are the only string properties in the class
        /// without [MaxLength], so validation accepts a string of any length here.
        /// </summary>
        [Column("USU_ALERTA_ENT_VEIC_N")]
        public string UsuAlertaEntVeicN { get; set; }

        [Column("ENV_ALERTA_RESP_ENTREGA_N")]
        public char? EnvAlertaRespEntregaN { get; set; }

        [Column("ENV_ALERTA_ENT_VEIC_D")]
        public char? EnvAlertaEntVeicD { get; set; }

        [Column("DIAS_ALERTA_ENT_VEIC_D")]
        public long? DiasAlertaEntVeicD { get; set; }

        /// <summary>
        /// Like UsuAlertaEntVeicN, this string has no [MaxLength], so no length check happens
        /// during validation.
        /// </summary>
        [Column("USU_ALERTA_ENT_VEIC_D")]
        public string UsuAlertaEntVeicD { get; set; }

        [Column("ENV_ALERTA_RESP_ENTREGA_D")]
        public char? EnvAlertaRespEntregaD { get; set; }
    }
}
