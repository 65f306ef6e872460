using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    public class CacContatoModel
    {
		
		/// <summary>
        /// EMPRESA : EMPRESA
        /// </summary>
        [Required]
		[Range(0, 999999, ErrorMessage="Campo pode ter no máximo de 6 digitos")]
		[Column("EMPRESA")]
        public int Empresa { get; set; }

		/// <summary>
        /// REVENDA : REVENDA
        /// </summary>
        [Required]
		[Range(0,99, ErrorMessage="Campo pode ter no máximo de 2 digitos")]
		[Column("REVENDA")]
        public int Revenda { get; set; }

		/// <summary>
        /// CONTATO : CONTATO
        /// </summary>
        [Required]
		[Range(0,9999999999, ErrorMessage="Campo pode ter no máximo de 10 digitos")]
		[Column("CONTATO")]
        public long Contato { get; set; }

		/// <summary>
        /// DTA_CONTATO : DTA_CONTATO
        /// </summary>
        [Required]
		[Column("DTA_CONTATO")]
        public DateTime DtaContato { get; set; }

		/// <summary>
        /// SITUACAO : SITUACAO
        /// </summary>
        [Required]
		[Column("SITUACAO")]
        public char Situacao { get; set; }

        /// <summary>
        /// DES_CONTATO : DES_CONTATO
        /// </summary>
        [Required]
		[Column("DES_CONTATO"),MaxLength(2000)]
        public string DesContato { get; set; }

		/// <summary>
        /// ATIVO_PASSIVO : ATIVO_PASSIVO
        /// </summary>
        [Required]
		[Column("ATIVO_PASSIVO")]
        public char AtivoPassivo { get; set; }

		/// <summary>
        /// DEPARTAMENTO : DEPARTAMENTO
        /// </summary>
        [Required]
		[Range(0,999, ErrorMessage="Campo pode ter no máximo de 3 digitos")]
		[Column("DEPARTAMENTO")]
        public int Departamento { get; set; }

		/// <summary>
        /// TIPO_CONTATO : TIPO_CONTATO
        /// </summary>
        [Required]
		[Range(0,9999999999, ErrorMessage="Campo pode ter no máximo de 10 digitos")]
		[Column("TIPO_CONTATO")]
        public long TipoContato { get; set; }

		/// <summary>
        /// SUB_TIPO_CONTATO : SUB_TIPO_CONTATO
        /// </summary>
        [Required]
		[Range(0,9999999999, ErrorMessage="Campo pode ter no máximo de 10 digitos")]
		[Column("SUB_TIPO_CONTATO")]
        public long SubTipoContato { get; set; }

		/// <summary>
        /// USUARIO_ABRIU : USUARIO_ABRIU
        /// </summary>
        [Required]
		[Range(0,99999, ErrorMessage="Campo pode ter no máximo de 5 digitos")]
		[Column("USUARIO_ABRIU")]
        public int UsuarioAbriu { get; set; }

		/// <summary>
        /// USUARIO_ENCAMINHADO_ORIGINAL : USUARIO_ENCAMINHADO_ORIGINAL
        /// </summary>
        [Required]
		[Range(0,99999, ErrorMessage="Campo pode ter no máximo de 5 digitos")]
		[Column("USUARIO_ENCAMINHADO_ORIGINAL")]
        public int UsuarioEncaminhadoOriginal { get; set; }

		/// <summary>
        /// USUARIO_ENCAMINHADO : USUARIO_ENCAMINHADO
        /// </summary>
        [Required]
		[Range(0,99999, ErrorMessage="Campo pode ter no máximo de 5 digitos")]
		[Column("USUARIO_ENCAMINHADO")]
        public int UsuarioEncaminhado { get; set; }

		/// <summary>
        /// CLIENTE : CLIENTE
        /// </summary>
        [Required]
		[Range(0,99999999, ErrorMessage="Campo pode ter no máximo de 8 digitos")]
		[Column("CLIENTE")]
        public int Cliente { get; set; }

		/// <summary>
        /// FORMA_CONTATO : FORMA_CONTATO
        /// </summary>
        [Required]
		[Range(0,9999, ErrorMessage="Campo pode ter no máximo de 4 digitos")]
		[Column("FORMA_CONTATO")]
        public int FormaContato { get; set; }

		/// <summary>
        /// ORIGEM : ORIGEM
        /// </summary>
        [Required]
		[Column("ORIGEM")]
        public char Origem { get; set; }

		/// <summary>
        /// NRO_OS : NRO_OS
        /// </summary>
        [Column("NRO_OS")]
        public int? NroOs { get; set; }

		/// <summary>
        /// ORIGEM_TRAFEGO : ORIGEM_TRAFEGO
        /// </summary>
        [Column("ORIGEM_TRAFEGO")]
        public int? OrigemTrafego { get; set; }

		/// <summary>
        /// DTA_FECHAMENTO : DTA_FECHAMENTO
        /// </summary>
        [Column("DTA_FECHAMENTO")]
        public DateTime? DtaFechamento { get; set; }

		/// <summary>
        /// PESSOA_CONTATO : PESSOA_CONTATO
        /// </summary>
        [Column("PESSOA_CONTATO"),MaxLength(40)]
        public string PessoaContato { get; set; }

		/// <summary>
        /// DTA_NOVO_CONTATO : DTA_NOVO_CONTATO
        /// </summary>
        [Column("DTA_NOVO_CONTATO")]
        public DateTime? DtaNovoContato { get; set; }

		/// <summary>
        /// MELHOR_HORARIO : MELHOR_HORARIO
        /// </summary>
        [Column("MELHOR_HORARIO")]
        public DateTime? MelhorHorario { get; set; }

		/// <summary>
        /// MELHOR_TELEFONE : MELHOR_TELEFONE
        /// </summary>
        [Column("MELHOR_TELEFONE")]
        public int? MelhorTelefone { get; set; }

		/// <summary>
        /// DDD_1 : DDD_1
        /// </summary>
        [Column("DDD_1")]
        public int? Ddd1 { get; set; }

		/// <summary>
        /// TELEFONE_1 : TELEFONE_1
        /// </summary>
        [Column("TELEFONE_1")]
        public long? Telefone1 { get; set; }

		/// <summary>
        /// DDD_2 : DDD_2
        /// </summary>
        [Column("DDD_2")]
        public int? Ddd2 { get; set; }

		/// <summary>
        /// TELEFONE_2 : TELEFONE_2
        /// </summary>
        [Column("TELEFONE_2")]
        public long? Telefone2 { get; set; }

		/// <summary>
        /// DDD_3 : DDD_3
        /// </summary>
        [Column("DDD_3")]
        public int? Ddd3 { get; set; }

		/// <summary>
        /// TELEFONE_3 : TELEFONE_3
        /// </summary>
        [Column("TELEFONE_3")]
        public long? Telefone3 { get; set; }

		/// <summary>
        /// MELHOR_PERIODO : MELHOR_PERIODO
        /// </summary>
        [Column("MELHOR_PERIODO")]
        public char? MelhorPeriodo { get; set; }

		/// <summary>
        /// FORMA_CONTATO_NOVO : FORMA_CONTATO_NOVO
        /// </summary>
        [Column("FORMA_CONTATO_NOVO")]
        public int? FormaContatoNovo { get; set; }

		/// <summary>
        /// RESULTADO : RESULTADO
        /// </summary>
        [Column("RESULTADO")]
        public char? Resultado { get; set; }

		/// <summary>
        /// CODIGO_LEAD_NA_RENAULT : CODIGO_LEAD_NA_RENAULT
        /// </summary>
        [Column("CODIGO_LEAD_NA_RENAULT"),MaxLength(10)]
        public string CodigoLeadNaRenault { get; set; }

		/// <summary>
        /// CODIGO_LEAD_NA_ORIGEM : CODIGO_LEAD_NA_ORIGEM
        /// </summary>
        [Column("CODIGO_LEAD_NA_ORIGEM"),MaxLength(10)]
        public string CodigoLeadNaOrigem { get; set; }

		/// <summary>
        /// STATUS_LEADS : STATUS_LEADS
        /// </summary>
        [Column("STATUS_LEADS")]
        public int? StatusLeads { get; set; }

		/// <summary>
        /// NUMERO_DN : NUMERO_DN
        /// </summary>
        [Column("NUMERO_DN"),MaxLength(5)]
        public string NumeroDn { get; set; }

		/// <summary>
        /// EH_CLIENTE_RENAULT : EH_CLIENTE_RENAULT
        /// </summary>
        [Column("EH_CLIENTE_RENAULT")]
        public char? EhClienteRenault { get; set; }

		/// <summary>
        /// DTA_LEADS_ORIGEM : DTA_LEADS_ORIGEM
        /// </summary>
        [Column("DTA_LEADS_ORIGEM")]
        public DateTime? DtaLeadsOrigem { get; set; }

		/// <summary>
        /// SITUACAO_CONTEMPLACAO : SITUACAO_CONTEMPLACAO
        /// </summary>
        [Column("SITUACAO_CONTEMPLACAO")]
        public char? SituacaoContemplacao { get; set; }

		/// <summary>
        /// HORARIO_ATENDIMENTO : HORARIO_ATENDIMENTO
        /// </summary>
        [Column("HORARIO_ATENDIMENTO"),MaxLength(2)]
        public string HorarioAtendimento { get; set; }

		/// <summary>
        /// CONTATO_POSVENDA : CONTATO_POSVENDA
        /// </summary>
        [Column("CONTATO_POSVENDA")]
        public long? ContatoPosvenda { get; set; }

		/// <summary>
        /// RESPOSTA : RESPOSTA
        /// </summary>
        [Column("RESPOSTA")]
        public long? Resposta { get; set; }

		/// <summary>
        /// CAMPANHA : CAMPANHA
        /// </summary>
        [Column("CAMPANHA")]
        public long? Campanha { get; set; }

		/// <summary>
        /// RETORNO_CAMPANHA : RETORNO_CAMPANHA
        /// </summary>
        [Column("RETORNO_CAMPANHA")]
        public char? RetornoCampanha { get; set; }

		/// <summary>
        /// REAGENDAMENTO : REAGENDAMENTO
        /// </summary>
        [Column("REAGENDAMENTO")]
        public int? Reagendamento { get; set; }

		/// <summary>
        /// POSVENDA : POSVENDA
        /// </summary>
        [Column("POSVENDA")]
        public char? Posvenda { get; set; }

		/// <summary>
        /// MOTIVO_NAOATENDIMENTO_LIGACAO : MOTIVO_NAOATENDIMENTO_LIGACAO
        /// </summary>
        [Column("MOTIVO_NAOATENDIMENTO_LIGACAO")]
        public int? MotivoNaoatendimentoLigacao { get; set; }

		/// <summary>
        /// CONTATO_CLIENTE : CONTATO_CLIENTE
        /// </summary>
        [Column("CONTATO_CLIENTE")]
        public int? ContatoCliente { get; set; }

		/// <summary>
        /// FORMA_CADASTRO : FORMA_CADASTRO
        /// </summary>
        [Column("FORMA_CADASTRO")]
        public char? FormaCadastro { get; set; }

		/// <summary>
        /// CONTATO_SINCRONIZACAO : CONTATO_SINCRONIZACAO
        /// </summary>
        [Column("CONTATO_SINCRONIZACAO")]
        public long? ContatoSincronizacao { get; set; }

		/// <summary>
        /// DTA_VALIDADE_SERVICO : DTA_VALIDADE_SERVICO
        /// </summary>
        [Column("DTA_VALIDADE_SERVICO")]
        public DateTime? DtaValidadeServico { get; set; }

		/// <summary>
        /// CONTATO_ORIGEM : CONTATO_ORIGEM
        /// </summary>
        [Column("CONTATO_ORIGEM")]
        public long? ContatoOrigem { get; set; }

		/// <summary>
        /// CHASSI : CHASSI
        /// </summary>
        [Column("CHASSI"),MaxLength(17)]
        public string Chassi { get; set; }

		/// <summary>
        /// NUMERO_COO_CUPOM : NUMERO_COO_CUPOM
        /// </summary>
        [Column("NUMERO_COO_CUPOM")]
        public int? NumeroCooCupom { get; set; }

		/// <summary>
        /// DTA_ORIGINAL : DTA_ORIGINAL
        /// </summary>
        [Column("DTA_ORIGINAL")]
        public DateTime? DtaOriginal { get; set; }

		/// <summary>
        /// PROSPECTADO : PROSPECTADO
        /// </summary>
        [Column("PROSPECTADO")]
        public char? Prospectado { get; set; }

		/// <summary>
        /// NAO_AGENDADA : NAO_AGENDADA
        /// </summary>
        [Column("NAO_AGENDADA")]
        public char? NaoAgendada { get; set; }

		/// <summary>
        /// AXOR : AXOR
        /// </summary>
        [Column("AXOR")]
        public char? Axor { get; set; }

		/// <summary>
        /// TIPO_FROTA : TIPO_FROTA
        /// </summary>
        [Column("TIPO_FROTA")]
        public long? TipoFrota { get; set; }

		/// <summary>
        /// PENDENCIAS_BRIRAZO : PENDENCIAS_BRIRAZO
        /// </summary>
        [Column("PENDENCIAS_BRIRAZO"),MaxLength(400)]
        public string PendenciasBrirazo { get; set; }

		/// <summary>
        /// BOLSAO : BOLSAO
        /// </summary>
        [Column("BOLSAO")]
        public char? Bolsao { get; set; }

		/// <summary>
        /// TIPO_SISTEMATICA : TIPO_SISTEMATICA
        /// </summary>
        [Column("TIPO_SISTEMATICA")]
        public char? TipoSistematica { get; set; }

		/// <summary>
        /// MOTIVO_CONTATO : MOTIVO_CONTATO
        /// </summary>
        [Column("MOTIVO_CONTATO")]
        public char? MotivoContato { get; set; }

		/// <summary>
        /// DTA_TEST_DRIVE_AGE : DTA_TEST_DRIVE_AGE
        /// </summary>
        [Column("DTA_TEST_DRIVE_AGE")]
        public DateTime? DtaTestDriveAge { get; set; }

		/// <summary>
        /// DTA_TEST_DRIVE_REA : DTA_TEST_DRIVE_REA
        /// </summary>
        [Column("DTA_TEST_DRIVE_REA")]
        public DateTime? DtaTestDriveRea { get; set; }

		/// <summary>
        /// OBS_TEST_DRIVE : OBS_TEST_DRIVE
        /// </summary>
        [Column("OBS_TEST_DRIVE"),MaxLength(400)]
        public string ObsTestDrive { get; set; }

		/// <summary>
        /// DTA_NEGOCIACAO : DTA_NEGOCIACAO
        /// </summary>
        [Column("DTA_NEGOCIACAO")]
        public DateTime? DtaNegociacao { get; set; }

		/// <summary>
        /// OBS_NEGOCIACAO : OBS_NEGOCIACAO
        /// </summary>
        [Column("OBS_NEGOCIACAO"),MaxLength(400)]
        public string ObsNegociacao { get; set; }

		/// <summary>
        /// DTA_ENTREGA_AGEN : DTA_ENTREGA_AGEN
        /// </summary>
        [Column("DTA_ENTREGA_AGEN")]
        public DateTime? DtaEntregaAgen { get; set; }

		/// <summary>
        /// DTA_ENTREGA_REAL : DTA_ENTREGA_REAL
        /// </summary>
        [Column("DTA_ENTREGA_REAL")]
        public DateTime? DtaEntregaReal { get; set; }

		/// <summary>
        /// ENTREGA_DOCUMENTOS : ENTREGA_DOCUMENTOS
        /// </summary>
        [Column("ENTREGA_DOCUMENTOS")]
        public char? EntregaDocumentos { get; set; }

		/// <summary>
        /// ENTREGA_TECNICA : ENTREGA_TECNICA
        /// </summary>
        [Column("ENTREGA_TECNICA")]
        public char? EntregaTecnica { get; set; }

		/// <summary>
        /// OBS_ENTREGA : OBS_ENTREGA
        /// </summary>
        [Column("OBS_ENTREGA"),MaxLength(400)]
        public string ObsEntrega { get; set; }

		/// <summary>
        /// CONTATO_AGENDA_ENTREGA : CONTATO_AGENDA_ENTREGA
        /// </summary>
        [Column("CONTATO_AGENDA_ENTREGA")]
        public long? ContatoAgendaEntrega { get; set; }

		/// <summary>
        /// CONTATO_FORD : CONTATO_FORD
        /// </summary>
        [Column("CONTATO_FORD")]
        public long? ContatoFord { get; set; }

		/// <summary>
        /// MOTIVO_VENDA : MOTIVO_VENDA
        /// </summary>
        [Column("MOTIVO_VENDA")]
        public int? MotivoVenda { get; set; }

		/// <summary>
        /// ENVIADO_AGE_H3S : ENVIADO_AGE_H3S
        /// </summary>
        [Column("ENVIADO_AGE_H3S")]
        public char? EnviadoAgeH3s { get; set; }

		/// <summary>
        /// ENVIADO_VEIC_H3S : ENVIADO_VEIC_H3S
        /// </summary>
        [Column("ENVIADO_VEIC_H3S")]
        public char? EnviadoVeicH3s { get; set; }

		/// <summary>
        /// ENVIADO_OFI_H3S : ENVIADO_OFI_H3S
        /// </summary>
        [Column("ENVIADO_OFI_H3S")]
        public char? EnviadoOfiH3s { get; set; }

		/// <summary>
        /// ENVIADO_PEC_H3S : ENVIADO_PEC_H3S
        /// </summary>
        [Column("ENVIADO_PEC_H3S")]
        public char? EnviadoPecH3s { get; set; }

		/// <summary>
        /// ENVIADO_PRO_H3S : ENVIADO_PRO_H3S
        /// </summary>
        [Column("ENVIADO_PRO_H3S")]
        public char? EnviadoProH3s { get; set; }

		/// <summary>
        /// ENVIADO_PED_H3S : ENVIADO_PED_H3S
        /// </summary>
        [Column("ENVIADO_PED_H3S")]
        public char? EnviadoPedH3s { get; set; }

		/// <summary>
        /// ENVIADO_DMS_H3S : ENVIADO_DMS_H3S
        /// </summary>
        [Column("ENVIADO_DMS_H3S")]
        public char? EnviadoDmsH3s { get; set; }

		/// <summary>
        /// ENVIADO_TES_H3S : ENVIADO_TES_H3S
        /// </summary>
        [Column("ENVIADO_TES_H3S")]
        public char? EnviadoTesH3s { get; set; }

		/// <summary>
        /// TIPO_ATENDIMENTO : TIPO_ATENDIMENTO
        /// </summary>
        [Column("TIPO_ATENDIMENTO")]
        public long? TipoAtendimento { get; set; }

		/// <summary>
        /// TITULO : TITULO
        /// </summary>
        [Column("TITULO")]
        public long? Titulo { get; set; }

		/// <summary>
        /// DUPLICATA : DUPLICATA
        /// </summary>
        [Column("DUPLICATA"),MaxLength(2)]
        public string Duplicata { get; set; }

		/// <summary>
        /// TIPO_DUPLICATA : TIPO_DUPLICATA
        /// </summary>
        [Column("TIPO_DUPLICATA"),MaxLength(2)]
        public string TipoDuplicata { get; set; }

		/// <summary>
        /// ATIVIDADE_FORD : ATIVIDADE_FORD
        /// </summary>
        [Column("ATIVIDADE_FORD")]
        public long? AtividadeFord { get; set; }

		/// <summary>
        /// SMS : SMS
        /// </summary>
        [Column("SMS")]
        public int? Sms { get; set; }

		/// <summary>
        /// PAIS_CELULAR_SMS : PAIS_CELULAR_SMS
        /// </summary>
        [Column("PAIS_CELULAR_SMS")]
        public int? PaisCelularSms { get; set; }

		/// <summary>
        /// DDD_CELULAR_SMS : DDD_CELULAR_SMS
        /// </summary>
        [Column("DDD_CELULAR_SMS")]
        public int? DddCelularSms { get; set; }

		/// <summary>
        /// CELULAR_SMS : CELULAR_SMS
        /// </summary>
        [Column("CELULAR_SMS")]
        public long? CelularSms { get; set; }

		/// <summary>
        /// DTA_ENVIO_SMS : DTA_ENVIO_SMS
        /// </summary>
        [Column("DTA_ENVIO_SMS")]
        public DateTime? DtaEnvioSms { get; set; }

		/// <summary>
        /// STATUS_SMS : STATUS_SMS
        /// </summary>
        [Column("STATUS_SMS"),MaxLength(3)]
        public string StatusSms { get; set; }

		/// <summary>
        /// TIPO_SMS : TIPO_SMS
        /// </summary>
        [Column("TIPO_SMS")]
        public char? TipoSms { get; set; }

		/// <summary>
        /// AGENDA_PESQUISA : AGENDA_PESQUISA
        /// </summary>
        [Column("AGENDA_PESQUISA")]
        public int? AgendaPesquisa { get; set; }

		/// <summary>
        /// RESGATE : RESGATE
        /// </summary>
        [Column("RESGATE")]
        public char? Resgate { get; set; }

		/// <summary>
        /// USUARIO_RESGATE : USUARIO_RESGATE
        /// </summary>
        [Column("USUARIO_RESGATE")]
        public int? UsuarioResgate { get; set; }

		/// <summary>
        /// STATUS_CONTATO : STATUS_CONTATO
        /// </summary>
        [Column("STATUS_CONTATO")]
        public int? StatusContato { get; set; }

		/// <summary>
        /// STATUS_AGENDA : STATUS_AGENDA
        /// </summary>
        [Column("STATUS_AGENDA")]
        public int? StatusAgenda { get; set; }

		/// <summary>
        /// ULTIMA_TENTATIVA : ULTIMA_TENTATIVA
        /// </summary>
        [Column("ULTIMA_TENTATIVA")]
        public char? UltimaTentativa { get; set; }

		/// <summary>
        /// TIPO_TRAFEGO : TIPO_TRAFEGO
        /// </summary>
        [Column("TIPO_TRAFEGO")]
        public int? TipoTrafego { get; set; }

		/// <summary>
        /// CANAL_ACESSO : CANAL_ACESSO
        /// </summary>
        [Column("CANAL_ACESSO")]
        public int? CanalAcesso { get; set; }

		/// <summary>
        /// DTA_AGENDAMENTO_LOJA : DTA_AGENDAMENTO_LOJA
        /// </summary>
        [Column("DTA_AGENDAMENTO_LOJA")]
        public DateTime? DtaAgendamentoLoja { get; set; }

		/// <summary>
        /// DTA_BLOQUEIO_CONTATO : DTA_BLOQUEIO_CONTATO
        /// </summary>
        [Column("DTA_BLOQUEIO_CONTATO")]
        public DateTime? DtaBloqueioContato { get; set; }

		/// <summary>
        /// USU_BLOQUEIO_CONTATO : USU_BLOQUEIO_CONTATO
        /// </summary>
        [Column("USU_BLOQUEIO_CONTATO")]
        public int? UsuBloqueioContato { get; set; }

		/// <summary>
        /// ANO_AGENDAMENTO : ANO_AGENDAMENTO
        /// </summary>
        [Column("ANO_AGENDAMENTO")]
        public int? AnoAgendamento { get; set; }

		/// <summary>
        /// MES_AGENDAMENTO : MES_AGENDAMENTO
        /// </summary>
        [Column("MES_AGENDAMENTO")]
        public int? MesAgendamento { get; set; }

		/// <summary>
        /// CORREIO_ENVIADO : CORREIO_ENVIADO
        /// </summary>
        [Column("CORREIO_ENVIADO")]
        public char? CorreioEnviado { get; set; }

		/// <summary>
        /// PRE_VENDA : PRE_VENDA
        /// </summary>
        [Column("PRE_VENDA")]
        public long? PreVenda { get; set; }

		/// <summary>
        /// LEMBRAR : LEMBRAR
        /// </summary>
        [Column("LEMBRAR")]
        public int? Lembrar { get; set; }

		/// <summary>
        /// CONTATO_ORIGEM_SMS : CONTATO_ORIGEM_SMS
        /// </summary>
        [Column("CONTATO_ORIGEM_SMS")]
        public long? ContatoOrigemSms { get; set; }

		/// <summary>
        /// PERIODO_TROCA : PERIODO_TROCA
        /// </summary>
        [Column("PERIODO_TROCA")]
        public int? PeriodoTroca { get; set; }

		/// <summary>
        /// OS_CONTINUACAO : OS_CONTINUACAO
        /// </summary>
        [Column("OS_CONTINUACAO")]
        public char? OsContinuacao { get; set; }

		/// <summary>
        /// CONTATO_ORIGEM_POSVENDA : CONTATO_ORIGEM_POSVENDA
        /// </summary>
        [Column("CONTATO_ORIGEM_POSVENDA")]
        public long? ContatoOrigemPosvenda { get; set; }

		/// <summary>
        /// PRE_VENDA_LINXPOS : PRE_VENDA_LINXPOS
        /// </summary>
        [Column("PRE_VENDA_LINXPOS")]
        public long? PreVendaLinxpos { get; set; }

		/// <summary>
        /// SEXO : SEXO
        /// </summary>
        [Column("SEXO")]
        public char? Sexo { get; set; }

		/// <summary>
        /// NOVO_USADO : NOVO_USADO
        /// </summary>
        [Column("NOVO_USADO")]
        public char? NovoUsado { get; set; }

		/// <summary>
        /// CPF_NFG : CPF_NFG
        /// </summary>
        [Column("CPF_NFG")]
        public long? CpfNfg { get; set; }

		/// <summary>
        /// SUBTIPO_TRAFEGO : SUBTIPO_TRAFEGO
        /// </summary>
        [Column("SUBTIPO_TRAFEGO")]
        public int? SubtipoTrafego { get; set; }

		/// <summary>
        /// TIPO_REVISAO_SERVICO : TIPO_REVISAO_SERVICO
        /// </summary>
        [Column("TIPO_REVISAO_SERVICO")]
        public int? TipoRevisaoServico { get; set; }

		/// <summary>
        /// NOTA_QUESTIONARIO : NOTA_QUESTIONARIO
        /// </summary>
        [Column("NOTA_QUESTIONARIO")]
        public int? NotaQuestionario { get; set; }

		/// <summary>
        /// MOTIVO_VENDA_TIPO_CLIENTE : MOTIVO_VENDA_TIPO_CLIENTE
        /// </summary>
        [Column("MOTIVO_VENDA_TIPO_CLIENTE")]
        public int? MotivoVendaTipoCliente { get; set; }

		/// <summary>
        /// CLIENTE_INDICOU_VENDEDOR : CLIENTE_INDICOU_VENDEDOR
        /// </summary>
        [Column("CLIENTE_INDICOU_VENDEDOR")]
        public char? ClienteIndicouVendedor { get; set; }

		/// <summary>
        /// NRO_TENTATIVAS : NRO_TENTATIVAS
        /// </summary>
        [Column("NRO_TENTATIVAS")]
        public int? NroTentativas { get; set; }

		/// <summary>
        /// RESGATE_PENDENTE : RESGATE_PENDENTE
        /// </summary>
        [Column("RESGATE_PENDENTE")]
        public char? ResgatePendente { get; set; }

		/// <summary>
        /// ORIGEM_INTEGRACAO : ORIGEM_INTEGRACAO
        /// </summary>
        [Column("ORIGEM_INTEGRACAO")]
        public char? OrigemIntegracao { get; set; }

		/// <summary>
        /// LEAD_ID_ICARROS : LEAD_ID_ICARROS
        /// </summary>
        [Column("LEAD_ID_ICARROS")]
        public long? LeadIdIcarros { get; set; }

		/// <summary>
        /// FINAN_ID_ICARROS : FINAN_ID_ICARROS
        /// </summary>
        [Column("FINAN_ID_ICARROS")]
        public long? FinanIdIcarros { get; set; }

		/// <summary>
        /// PROXIMO_CONTATO_PERSEGUIDORA : PROXIMO_CONTATO_PERSEGUIDORA
        /// </summary>
        [Column("PROXIMO_CONTATO_PERSEGUIDORA")]
        public DateTime? ProximoContatoPerseguidora { get; set; }

		/// <summary>
        /// ATENCAO_VENDEDOR : ATENCAO_VENDEDOR
        /// </summary>
        [Column("ATENCAO_VENDEDOR")]
        public char? AtencaoVendedor { get; set; }

		/// <summary>
        /// DTA_VISITA_AGENDADA_PERSEG : DTA_VISITA_AGENDADA_PERSEG
        /// </summary>
        [Column("DTA_VISITA_AGENDADA_PERSEG")]
        public DateTime? DtaVisitaAgendadaPerseg { get; set; }

		/// <summary>
        /// EMPRESA_ORIGEM_TRANS : EMPRESA_ORIGEM_TRANS
        /// </summary>
        [Column("EMPRESA_ORIGEM_TRANS")]
        public int? EmpresaOrigemTrans { get; set; }

		/// <summary>
        /// REVENDA_ORIGEM_TRANS : REVENDA_ORIGEM_TRANS
        /// </summary>
        [Column("REVENDA_ORIGEM_TRANS")]
        public int? RevendaOrigemTrans { get; set; }

		/// <summary>
        /// CONTATO_ORIGEM_TRANS : CONTATO_ORIGEM_TRANS
        /// </summary>
        [Column("CONTATO_ORIGEM_TRANS")]
        public long? ContatoOrigemTrans { get; set; }

		/// <summary>
        /// WEB_ATENDIMENTO : WEB_ATENDIMENTO
        /// </summary>
        [Column("WEB_ATENDIMENTO")]
        public char? WebAtendimento { get; set; }

		/// <summary>
        /// REFERE_OUTRA_NF : REFERE_OUTRA_NF
        /// </summary>
        [Column("REFERE_OUTRA_NF")]
        public char? RefereOutraNf { get; set; }

		/// <summary>
        /// CONTATO_CANCEL_INDEVIDA : CONTATO_CANCEL_INDEVIDA
        /// </summary>
        [Column("CONTATO_CANCEL_INDEVIDA")]
        public long? ContatoCancelIndevida { get; set; }

		/// <summary>
        /// PLACA : PLACA
        /// </summary>
        [Column("PLACA"),MaxLength(7)]
        public string Placa { get; set; }

		/// <summary>
        /// EMAIL : EMAIL
        /// </summary>
        [Column("EMAIL"),MaxLength(50)]
        public string Email { get; set; }

		/// <summary>
        /// FATOPERACAO_ORIGINAL_PT : FATOPERACAO_ORIGINAL_PT
        /// </summary>
        [Column("FATOPERACAO_ORIGINAL_PT")]
        public int? FatoperacaoOriginalPt { get; set; }

		/// <summary>
        /// CREDITO_PRE_ANALISADO_LANRERIA : CREDITO_PRE_ANALISADO_LANRERIA
        /// </summary>
        [Column("CREDITO_PRE_ANALISADO_LANRERIA")]
        public char? CreditoPreAnalisadoLanreria { get; set; }

		/// <summary>
        /// STATUS_ITAUCARD_LANRERIA : STATUS_ITAUCARD_LANRERIA
        /// </summary>
        [Column("STATUS_ITAUCARD_LANRERIA"),MaxLength(20)]
        public string StatusItaucardLanreria { get; set; }

		/// <summary>
        /// OBSERVACAO_CLIENTE_LANRERIA : OBSERVACAO_CLIENTE_LANRERIA
        /// </summary>
        [Column("OBSERVACAO_CLIENTE_LANRERIA"),MaxLength(500)]
        public string ObservacaoClienteLanreria { get; set; }

		/// <summary>
        /// INFO_OFERTA_LANRERIA : INFO_OFERTA_LANRERIA
        /// </summary>
        [Column("INFO_OFERTA_LANRERIA"),MaxLength(500)]
        public string InfoOfertaLanreria { get; set; }

		/// <summary>
        /// CANAL_LINXIO : CANAL_LINXIO
        /// </summary>
        [Column("CANAL_LINXIO"),MaxLength(10)]
        public string CanalLinxio { get; set; }

		/// <summary>
        /// ID_PAYHUB_PAGTO : ID_PAYHUB_PAGTO
        /// </summary>
        [Column("ID_PAYHUB_PAGTO"),MaxLength(100)]
        public string IdPayhubPagto { get; set; }

		/// <summary>
        /// ORDER_ID_AUTO_BUSCA : ORDER_ID_AUTO_BUSCA
        /// </summary>
        [Column("ORDER_ID_AUTO_BUSCA")]
        public long? OrderIdAutoBusca { get; set; }

		/// <summary>
        /// STATUS_AUTO_BUSCA : STATUS_AUTO_BUSCA
        /// </summary>
        [Column("STATUS_AUTO_BUSCA"),MaxLength(30)]
        public string StatusAutoBusca { get; set; }

		/// <summary>
        /// DTA_STATUS_AUTO_BUSCA : DTA_STATUS_AUTO_BUSCA
        /// </summary>
        [Column("DTA_STATUS_AUTO_BUSCA")]
        public DateTime? DtaStatusAutoBusca { get; set; }

		/// <summary>
        /// ENDERECO_AUTO_BUSCA : ENDERECO_AUTO_BUSCA
        /// </summary>
        [Column("ENDERECO_AUTO_BUSCA"),MaxLength(6)]
        public string EnderecoAutoBusca { get; set; }

		/// <summary>
        /// PERIODO_PRE_AGENDADA : PERIODO_PRE_AGENDADA
        /// </summary>
        [Column("PERIODO_PRE_AGENDADA")]
        public int? PeriodoPreAgendada { get; set; }

		/// <summary>
        /// CLIENTE_MARCA : CLIENTE_MARCA
        /// </summary>
        [Column("CLIENTE_MARCA")]
        public char? ClienteMarca { get; set; }

		/// <summary>
        /// REALIZOU_TEST_DRIVE : REALIZOU_TEST_DRIVE
        /// </summary>
        [Column("REALIZOU_TEST_DRIVE")]
        public char? RealizouTestDrive { get; set; }

		/// <summary>
        /// LOCAL_TEST_DRIVE : LOCAL_TEST_DRIVE
        /// </summary>
        [Column("LOCAL_TEST_DRIVE"),MaxLength(40)]
        public string LocalTestDrive { get; set; }

		/// <summary>
        /// POSSUI_FINANCIAMENTO : POSSUI_FINANCIAMENTO
        /// </summary>
        [Column("POSSUI_FINANCIAMENTO")]
        public char? PossuiFinanciamento { get; set; }

		/// <summary>
        /// VAL_PARCELA_FINANCIAMENTO : VAL_PARCELA_FINANCIAMENTO
        /// </summary>
        [Column("VAL_PARCELA_FINANCIAMENTO")]
        public double? ValParcelaFinanciamento { get; set; }

		/// <summary>
        /// FINANCIAMENTO_PRE_APROVADO : FINANCIAMENTO_PRE_APROVADO
        /// </summary>
        [Column("FINANCIAMENTO_PRE_APROVADO")]
        public char? FinanciamentoPreAprovado { get; set; }

		/// <summary>
        /// POSSUI_CONSORCIO : POSSUI_CONSORCIO
        /// </summary>
        [Column("POSSUI_CONSORCIO")]
        public char? PossuiConsorcio { get; set; }

		/// <summary>
        /// DATA_PRE_AGENDADA_LEAD : DATA_PRE_AGENDADA_LEAD
        /// </summary>
        [Column("DATA_PRE_AGENDADA_LEAD")]
        public DateTime? DataPreAgendadaLead { get; set; }

		/// <summary>
        /// ID_VENDA_ECOMMERCE_LANRERIA : ID_VENDA_ECOMMERCE_LANRERIA
        /// </summary>
        [Column("ID_VENDA_ECOMMERCE_LANRERIA")]
        public long? IdVendaEcommerceLanreria { get; set; }

		/// <summary>
        /// CLIENTE_RESPONDEU : CLIENTE_RESPONDEU
        /// </summary>
        [Column("CLIENTE_RESPONDEU")]
        public char? ClienteRespondeu { get; set; }

		/// <summary>
        /// ENVIADO_FL001 : ENVIADO_FL001
        /// </summary>
        [Column("ENVIADO_FL001")]
        public char? EnviadoFl001 { get; set; }

		/// <summary>
        /// ENVIADO_FL002 : ENVIADO_FL002
        /// </summary>
        [Column("ENVIADO_FL002")]
        public char? EnviadoFl002 { get; set; }

		/// <summary>
        /// ENVIADO_FL003 : ENVIADO_FL003
        /// </summary>
        [Column("ENVIADO_FL003")]
        public char? EnviadoFl003 { get; set; }

		/// <summary>
        /// ENVIADO_FL004 : ENVIADO_FL004
        /// </summary>
        [Column("ENVIADO_FL004")]
        public char? EnviadoFl004 { get; set; }

		/// <summary>
        /// ENVIADO_FL005 : ENVIADO_FL005
        /// </summary>
        [Column("ENVIADO_FL005")]
        public char? EnviadoFl005 { get; set; }

		/// <summary>
        /// ENVIADO_FL006 : ENVIADO_FL006
        /// </summary>
        [Column("ENVIADO_FL006")]
        public char? EnviadoFl006 { get; set; }

		/// <summary>
        /// ENVIADO_FL008 : ENVIADO_FL008
        /// </summary>
        [Column("ENVIADO_FL008")]
        public char? EnviadoFl008 { get; set; }

		/// <summary>
        /// ENVIADO_FL009 : ENVIADO_FL009
        /// </summary>
        [Column("ENVIADO_FL009")]
        public char? EnviadoFl009 { get; set; }

		/// <summary>
        /// ENVIADO_FL010 : ENVIADO_FL010
        /// </summary>
        [Column("ENVIADO_FL010")]
        public char? EnviadoFl010 { get; set; }

		/// <summary>
        /// CONTATO_REPARO_PEND : CONTATO_REPARO_PEND
        /// </summary>
        [Column("CONTATO_REPARO_PEND")]
        public long? ContatoReparoPend { get; set; }

		/// <summary>
        /// NRO_SOLICITACAO_REPARO_PEND : NRO_SOLICITACAO_REPARO_PEND
        /// </summary>
        [Column("NRO_SOLICITACAO_REPARO_PEND")]
        public long? NroSolicitacaoReparoPend { get; set; }

		/// <summary>
        /// ALERTA_REPARO_PEND : ALERTA_REPARO_PEND
        /// </summary>
        [Column("ALERTA_REPARO_PEND")]
        public char? AlertaReparoPend { get; set; }

		/// <summary>
        /// ACORDO_CSS_POSVENDA : ACORDO_CSS_POSVENDA
        /// </summary>
        [Column("ACORDO_CSS_POSVENDA")]
        public char? AcordoCssPosvenda { get; set; }

		/// <summary>
        /// ACORDO_CSS_VENDA : ACORDO_CSS_VENDA
        /// </summary>
        [Column("ACORDO_CSS_VENDA")]
        public char? AcordoCssVenda { get; set; }

		/// <summary>
        /// ACEITA_ACAO_MARKETING : ACEITA_ACAO_MARKETING
        /// </summary>
        [Column("ACEITA_ACAO_MARKETING")]
        public char? AceitaAcaoMarketing { get; set; }

		/// <summary>
        /// ACEITA_PESQUISA_SATISFACAO : ACEITA_PESQUISA_SATISFACAO
        /// </summary>
        [Column("ACEITA_PESQUISA_SATISFACAO")]
        public char? AceitaPesquisaSatisfacao { get; set; }

		/// <summary>
        /// ACEITA_PESQUISA_MARCA : ACEITA_PESQUISA_MARCA
        /// </summary>
        [Column("ACEITA_PESQUISA_MARCA")]
        public char? AceitaPesquisaMarca { get; set; }

		/// <summary>
        /// FORMA_CONTATO_PSA : FORMA_CONTATO_PSA
        /// </summary>
        [Column("FORMA_CONTATO_PSA")]
        public char? FormaContatoPsa { get; set; }

		/// <summary>
        /// EMPRESA_REPARO_PEND : EMPRESA_REPARO_PEND
        /// </summary>
        [Column("EMPRESA_REPARO_PEND")]
        public int? EmpresaReparoPend { get; set; }

		/// <summary>
        /// REVENDA_REPARO_PEND : REVENDA_REPARO_PEND
        /// </summary>
        [Column("REVENDA_REPARO_PEND")]
        public int? RevendaReparoPend { get; set; }

		/// <summary>
        /// SCORE : SCORE
        /// </summary>
        [Column("SCORE")]
        public int? Score { get; set; }

		/// <summary>
        /// AGENDA_ONLINE_LEAD_ID : AGENDA_ONLINE_LEAD_ID
        /// </summary>
        [Column("AGENDA_ONLINE_LEAD_ID"),MaxLength(50)]
        public string AgendaOnlineLeadId { get; set; }

		/// <summary>
        /// AGENDA_ONLINE_SITUACAO : AGENDA_ONLINE_SITUACAO
        /// </summary>
        [Column("AGENDA_ONLINE_SITUACAO")]
        public char? AgendaOnlineSituacao { get; set; }

		/// <summary>
        /// ENVIADO_NF001 : ENVIADO_NF001
        /// </summary>
        [Column("ENVIADO_NF001")]
        public char? EnviadoNf001 { get; set; }

		/// <summary>
        /// ENVIADO_NF002 : ENVIADO_NF002
        /// </summary>
        [Column("ENVIADO_NF002")]
        public char? EnviadoNf002 { get; set; }

		/// <summary>
        /// ID_DDT : ID_DDT
        /// </summary>
        [Column("ID_DDT"),MaxLength(31)]
        public string IdDdt { get; set; }

		/// <summary>
        /// NIS_FORMA_CONTATO : NIS_FORMA_CONTATO
        /// </summary>
        [Column("NIS_FORMA_CONTATO"),MaxLength(2)]
        public string NisFormaContato { get; set; }

		/// <summary>
        /// TIPO_TRANSACAO : TIPO_TRANSACAO
        /// </summary>
        [Column("TIPO_TRANSACAO"),MaxLength(3)]
        public string TipoTransacao { get; set; }

		/// <summary>
        /// DTA_CONTATO_LIMITE : DTA_CONTATO_LIMITE
        /// </summary>
        [Column("DTA_CONTATO_LIMITE")]
        public DateTime? DtaContatoLimite { get; set; }

		/// <summary>
        /// CAMPANHA_RECALL : CAMPANHA_RECALL
        /// </summary>
        [Column("CAMPANHA_RECALL"),MaxLength(10)]
        public string CampanhaRecall { get; set; }

		/// <summary>
        /// CD_PEDIDO_RIM : CD_PEDIDO_RIM
        /// </summary>
        [Column("CD_PEDIDO_RIM"),MaxLength(20)]
        public string CdPedidoRim { get; set; }

		/// <summary>
        /// ID_LOCAL_OPERACAO_CWS : ID_LOCAL_OPERACAO_CWS
        /// </summary>
        [Column("ID_LOCAL_OPERACAO_CWS")]
        public int? IdLocalOperacaoCws { get; set; }

		/// <summary>
        /// ID_CLIENTE_CWS : ID_CLIENTE_CWS
        /// </summary>
        [Column("ID_CLIENTE_CWS")]
        public int? IdClienteCws { get; set; }

		/// <summary>
        /// RENNOTIA_ACAO_MKT : RENNOTIA_ACAO_MKT
        /// </summary>
        [Column("RENNOTIA_ACAO_MKT")]
        public char? RennotiaAcaoMkt { get; set; }

		/// <summary>
        /// RENNOTIA_DTA_ACAO_MKT : RENNOTIA_DTA_ACAO_MKT
        /// </summary>
        [Column("RENNOTIA_DTA_ACAO_MKT")]
        public DateTime? RennotiaDtaAcaoMkt { get; set; }

        /// <summary>
        /// Parameterless constructor that sets nothing, so every member starts at its type default.
        /// Strings and nullable members start as null. DesContato therefore fails Required until it
        /// is assigned. The non-nullable numbers start at 0 and the chars at '\0', which pass both
        /// Required and Range. DtaContato starts at DateTime.MinValue, which also passes
        /// validation.
        /// </summary>
        public CacContatoModel() { }
    }
}
