/*
 * Defines data-transfer shapes for a providencia record: a full model that maps each property to a
 * storage column and carries validation rules, a smaller validated input for inserting one, a
 * subclass of that input with two more optional fields, and two plain carriers that share the
 * Empresa, Revenda, Contato and Providencia values. All checking comes from DataAnnotations
 * attributes, so it only happens when something such as Validator or a framework's model binding
 * inspects the object. The classes hold no logic and share no state, and no call order is needed.
 * Column attributes supply the storage name for each property to any mapper that reads them, and
 * properties without one go by their own names.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Nine properties here carry Required. Eight of them are value types, which always hold a
    /// value (0, '\0' or DateTime.MinValue when unset), so Required never fails for them. For those
    /// eight, only Range can reject input, and only DesProvidencia can fail Required itself.
    /// </summary>
    public class CacProvidenciaCompletaModel : CacProvidenciaBaseModel
    {
        /// <summary>
        /// Range 0..99999 enforces the five-digit limit in the message: 99999 passes and 100000
        /// fails. 0 is accepted, and 0 is also the value left when nothing was set.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("USUARIO")]
        public int Usuario { get; set; }

        /// <summary>
        /// Same pattern with a four-digit ceiling: 9999 passes and 10000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("FORMA_CONTATO")]
        public int FormaContato { get; set; }

        /// <summary>
        /// A char holds exactly one character, so the code cannot be longer. Nothing here restricts
        /// which character is allowed, and an unset value is '\0'.
        /// </summary>
        [Required]
        [Column("TIPO_PROVIDENCIA")]
        public char TipoProvidencia { get; set; }

        [Required]
        [Column("SUB_TIPO_PROVIDENCIA")]
        public char SubTipoProvidencia { get; set; }

        /// <summary>
        /// An unset DateTime is DateTime.MinValue, which passes Required, so a missing date is not
        /// detected here.
        /// </summary>
        [Required]
        [Column("DTA_PROVIDENCIA")]
        public DateTime DtaProvidencia { get; set; }

        /// <summary>
        /// MaxLength counts characters, so a 2001-character text fails. Required also rejects null,
        /// empty and whitespace-only strings, because AllowEmptyStrings defaults to false.
        /// </summary>
        [MaxLength(2000)]
        [Required]
        [Column("DES_PROVIDENCIA")]
        public string DesProvidencia { get; set; }

        [Required]
        [Column("ATIVO_PASSIVO")]
        public char AtivoPassivo { get; set; }

        /// <summary>
        /// Shares Usuario's five-digit range, so the same values pass and fail.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("USUARIO_ENCAMINHADO")]
        public int UsuarioEncaminhado { get; set; }

        /// <summary>
        /// From here on most properties are nullable and have no Required, so null passes. The
        /// nullable types let a column be empty instead of defaulting to 0, '\0' or MinValue.
        /// </summary>
        [Column("DTA_NOVO_CONTATO")]
        public DateTime? DtaNovoContato { get; set; }

        [Column("MELHOR_HORARIO")]
        public DateTime? MelhorHorario { get; set; }

        [Column("FORMA_CONTATO_NOVO")]
        public int? FormaContatoNovo { get; set; }

        [Column("MELHOR_PERIODO")]
        public char? MelhorPeriodo { get; set; }

        /// <summary>
        /// MaxLength skips null, so an absent Marca passes, while a five-character value fails.
        /// </summary>
        [MaxLength(4)]
        [Column("MARCA")]
        public string Marca { get; set; }

        [Column("MOTIVO")]
        public int? Motivo { get; set; }

        /// <summary>
        /// Each of these text limits works the same way: a value one character over its MaxLength
        /// fails, and null passes.
        /// </summary>
        [MaxLength(30)]
        [Column("CONCESSIONARIA")]
        public string Concessionaria { get; set; }

        [MaxLength(30)]
        [Column("VEICULO")]
        public string Veiculo { get; set; }

        [MaxLength(20)]
        [Column("VENDEDOR")]
        public string Vendedor { get; set; }

        [Column("TIPO_ATENDIMENTO")]
        public int? TipoAtendimento { get; set; }

        [Column("RECLAMACAO")]
        public char? Reclamacao { get; set; }

        [Column("TIPO_MENSAGEM_ENVIADA")]
        public int? TipoMensagemEnviada { get; set; }

        /// <summary>
        /// Money amounts use decimal?, which keeps base-ten values exactly, and no range limit is
        /// applied to them.
        /// </summary>
        [Column("VLR_NEGOCIADO")]
        public decimal? VlrNegociado { get; set; }

        [MaxLength(50)]
        [Column("LOCAL_ENTREGA")]
        public string LocalEntrega { get; set; }

        [MaxLength(40)]
        [Column("RESPONSAVEL_ENTREGA")]
        public string ResponsavelEntrega { get; set; }

        [MaxLength(40)]
        [Column("RESPONSAVEL_MANUTENCAO")]
        public string ResponsavelManutencao { get; set; }

        [MaxLength(40)]
        [Column("RESPONSAVEL_PESQUISA")]
        public string ResponsavelPesquisa { get; set; }

        [Column("VLR_VENDA_PERDIDA")]
        public decimal? VlrVendaPerdida { get; set; }

        [Column("CONCORRENTE")]
        public int? Concorrente { get; set; }

        [MaxLength(255)]
        [Column("DES_CONDICAO_PAGAMENTO")]
        public string DesCondicaoPagamento { get; set; }

        [Column("CLIENTE")]
        public int? Cliente { get; set; }

        [Column("CONTATO_CLIENTE")]
        public int? ContatoCliente { get; set; }

        /// <summary>
        /// Each Ov flag is a separate nullable single character in its own column. No attribute
        /// limits which characters are accepted, so any char or null validates.
        /// </summary>
        [Column("OV_CONCESSIONARIO")]
        public char? OvConcessionario { get; set; }

        [Column("OV_NOVO_PRODUTO")]
        public char? OvNovoProduto { get; set; }

        [Column("OV_ENTENDER")]
        public char? OvEntender { get; set; }

        [Column("OV_DESPERTAR")]
        public char? OvDespertar { get; set; }

        [Column("OV_ATUALIZAR")]
        public char? OvAtualizar { get; set; }

        [Column("OV_CONVIDAR")]
        public char? OvConvidar { get; set; }

        [Column("OV_OUTROS")]
        public char? OvOutros { get; set; }

        [MaxLength(1000)]
        [Column("PREPARACAO_VISITA")]
        public string PreparacaoVisita { get; set; }

        [Column("CONFIRMACAO")]
        public char? Confirmacao { get; set; }

        [Column("RESULTADO_OK")]
        public char? ResultadoOk { get; set; }

        [Column("PREPARACAO_OK")]
        public char? PreparacaoOk { get; set; }

        [Column("FICHA_ATUALIZADA")]
        public char? FichaAtualizada { get; set; }

        [Column("FROTA_ATUALIZADA")]
        public char? FrotaAtualizada { get; set; }

        [Column("TIPO_FROTA")]
        public long? TipoFrota { get; set; }

        [Column("PARTICIPA_NEGOCIACAO")]
        public char? ParticipaNegociacao { get; set; }

        [MaxLength(10)]
        [Column("NEGOCIACAO")]
        public string Negociacao { get; set; }

        [Column("OFERTADO")]
        public char? Ofertado { get; set; }

        [MaxLength(20)]
        [Column("OFERTADO_OUTROS")]
        public string OfertadoOutros { get; set; }

        [MaxLength(1000)]
        [Column("JUSTIFICATIVA")]
        public string Justificativa { get; set; }

        [MaxLength(1000)]
        [Column("PLANO_ACAO")]
        public string PlanoAcao { get; set; }

        [Column("QTD_CONCORRENTE")]
        public int? QtdConcorrente { get; set; }

        [MaxLength(100)]
        [Column("PRAZO_PAGTO_CONCORRENTE")]
        public string PrazoPagtoConcorrente { get; set; }

        [Column("DTA_COMPRA_CONCORRENTE")]
        public DateTime? DtaCompraConcorrente { get; set; }

        /// <summary>
        /// These two rates are double? rather than decimal, so they are stored as binary floating
        /// point.
        /// </summary>
        [Column("TAXA_CONCORRENTE")]
        public double? TaxaConcorrente { get; set; }

        [Column("ICMS_CONCORRENTE")]
        public double? IcmsConcorrente { get; set; }

        [MaxLength(35)]
        [Column("FATURAMENTO_CONCORRENTE")]
        public string FaturamentoConcorrente { get; set; }

        [Column("SEGUIMENTO_CONCORRENTE")]
        public int? SeguimentoConcorrente { get; set; }

        [Column("PROVIDENCIA_ENCERRADA")]
        public char? ProvidenciaEncerrada { get; set; }

        [Column("DTA_FECHAMENTO")]
        public DateTime? DtaFechamento { get; set; }

        [Column("DTA_ORIGINAL")]
        public DateTime? DtaOriginal { get; set; }

        [MaxLength(100)]
        [Column("DES_CONDICAO_PROPOSTA")]
        public string DesCondicaoProposta { get; set; }

        [Column("DTA_VENDA_PERDIDA")]
        public DateTime? DtaVendaPerdida { get; set; }

        /// <summary>
        /// Motivo2 and Motivo3 map to their own columns beside Motivo, and nothing here ties their
        /// values together.
        /// </summary>
        [Column("MOTIVO2")]
        public int? Motivo2 { get; set; }

        [Column("MOTIVO3")]
        public int? Motivo3 { get; set; }

        [Column("WALK_AROUND")]
        public char? WalkAround { get; set; }

        [Column("CUSTO_BENEFICIO")]
        public char? CustoBeneficio { get; set; }

        [Column("DEMONSTRACAO")]
        public char? Demonstracao { get; set; }

        [Column("RELACIONAMENTO_CLIENTE")]
        public char? RelacionamentoCliente { get; set; }

        [Column("EXPERIENCIA_CLIENTE")]
        public char? ExperienciaCliente { get; set; }

        [Column("VENDA_PERDIDA_CONFIRMADA")]
        public char? VendaPerdidaConfirmada { get; set; }

        [Column("OV_FOLLOW_UP")]
        public char? OvFollowUp { get; set; }

        [Column("OV_SATISFACAO")]
        public char? OvSatisfacao { get; set; }

        [Column("OV_SOLUCAO_PROB")]
        public char? OvSolucaoProb { get; set; }

        [Column("OV_ACOMPANHAMENTO")]
        public char? OvAcompanhamento { get; set; }

        [Column("OV_PROSPECCAO_PECAS")]
        public char? OvProspeccaoPecas { get; set; }

        [Column("OV_AVAL_CONTRATO")]
        public char? OvAvalContrato { get; set; }

        [Column("OV_MANUTENCAO_PREV")]
        public char? OvManutencaoPrev { get; set; }

        [Column("OV_APRESENTAR_SERVICO")]
        public char? OvApresentarServico { get; set; }

        [Column("OV_LANCAMENTO_PRODUTO")]
        public char? OvLancamentoProduto { get; set; }

        /// <summary>
        /// At most three characters: "ABC" passes and "ABCD" fails.
        /// </summary>
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }

        [Column("QTD_PARCELA_CONSORCIO")]
        public int? QtdParcelaConsorcio { get; set; }

        [Column("MOTIVO_ESCOLHA_CONSORCIO")]
        public int? MotivoEscolhaConsorcio { get; set; }

        [Column("PLANO_CONSORCIO")]
        public int? PlanoConsorcio { get; set; }

        [Column("TAXA_ADM_CONSORCIO")]
        public int? TaxaAdmConsorcio { get; set; }

        [Column("TIPO_QUOTA_CONSORCIO")]
        public int? TipoQuotaConsorcio { get; set; }

        [Column("EXPECTATICA_CONSORCIO")]
        public int? ExpectaticaConsorcio { get; set; }

        [Column("RECEPTIVIDADE")]
        public int? Receptividade { get; set; }

        /// <summary>
        /// Range 0..999: 999 passes and 1000 fails. Unlike its nullable neighbours this one is
        /// required, yet an unset 0 still validates.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("POSSIBILIDADE_FECHAR")]
        public int PossibilidadeFechar { get; set; }

        [Column("DTA_VISITA_REALIZADA")]
        public DateTime? DtaVisitaRealizada { get; set; }

        [Column("NRO_REAGENDAMENTO")]
        public int? NroReagendamento { get; set; }

        [Column("OV_CONSORCIO")]
        public char? OvConsorcio { get; set; }

        [Column("OV_NEGOCIACAO_FECHAMENTO")]
        public char? OvNegociacaoFechamento { get; set; }

        [Column("OV_APRESENTAR_PROPOSTA")]
        public char? OvApresentarProposta { get; set; }

        [Column("OV_ASSUNTOS_PENDENTES")]
        public char? OvAssuntosPendentes { get; set; }

        [Column("OV_AVALIAR_POTENCIAL")]
        public char? OvAvaliarPotencial { get; set; }

        [Column("OV_BANCO")]
        public char? OvBanco { get; set; }

        [Column("OV_PROSPECCAO")]
        public char? OvProspeccao { get; set; }

        [Column("NRO_ANTECIPACAO")]
        public int? NroAntecipacao { get; set; }

        [Column("STATUS_CONTATO")]
        public int? StatusContato { get; set; }

        [Column("TENTATIVA_VALIDA")]
        public char? TentativaValida { get; set; }

        [Column("VISITA_MANUAL")]
        public char? VisitaManual { get; set; }

        [Column("TIPO_TRAFEGO")]
        public int? TipoTrafego { get; set; }

        [Column("SMS")]
        public long? Sms { get; set; }

        /// <summary>
        /// The SMS phone is spread over PaisCelularSms, DddCelularSms and CelularSms. CelularSms is
        /// long? so numbers above int.MaxValue (2147483647) still fit.
        /// </summary>
        [Column("PAIS_CELULAR_SMS")]
        public int? PaisCelularSms { get; set; }

        [Column("DDD_CELULAR_SMS")]
        public int? DddCelularSms { get; set; }

        [Column("CELULAR_SMS")]
        public long? CelularSms { get; set; }

        [Column("DTA_ENVIO_SMS")]
        public DateTime? DtaEnvioSms { get; set; }

        /// <summary>
        /// StatusSms holds a code of at most three characters.
        /// </summary>
        [MaxLength(3)]
        [Column("STATUS_SMS")]
        public string StatusSms { get; set; }

        [Column("TIPO_SMS")]
        public char? TipoSms { get; set; }

        [Column("AGENDA_TIPO_PROV")]
        public char? AgendaTipoProv { get; set; }

        [MaxLength(1000)]
        [Column("DES_ACAO_CORRETIVA")]
        public string DesAcaoCorretiva { get; set; }

        [MaxLength(1000)]
        [Column("DES_JUSTIFICATIVA_ACAO")]
        public string DesJustificativaAcao { get; set; }

        [Column("PRAZO_ACAO_CORRETIVA")]
        public DateTime? PrazoAcaoCorretiva { get; set; }

        [MaxLength(200)]
        [Column("RESPONSAVEL_ACAO")]
        public string ResponsavelAcao { get; set; }

        [Column("SEXO")]
        public char? Sexo { get; set; }

        [Column("PART_VENDA")]
        public char? PartVenda { get; set; }

        [Column("MOTIVO_NAO_VENDA")]
        public int? MotivoNaoVenda { get; set; }

        [MaxLength(5)]
        [Column("COD_ATIVIDADE")]
        public string CodAtividade { get; set; }

        [Column("RESGATE_SVT")]
        public char? ResgateSvt { get; set; }

        /// <summary>
        /// Capped at 160 characters, and null passes.
        /// </summary>
        [MaxLength(160)]
        [Column("DES_MOTIVO_SVT_OUTROS")]
        public string DesMotivoSvtOutros { get; set; }
    }

    /// <summary>
    /// Input for inserting a providencia. It starts with Empresa, Revenda, Contato and
    /// NroProvidencia, followed by eight of the full model's required fields with the same ranges
    /// and messages. PossibilidadeFechar is not included, and nothing here has a Column mapping.
    /// </summary>
    public class InsereCacProvidenciaNaoCompareceu
    {
        /// <summary>
        /// Range 0..999999 allows six digits: 999999 passes and 1000000 fails.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// Range 0..99 allows two digits: 99 passes and 100 fails.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// The literal 9999999999 exceeds int, so this binds to RangeAttribute's double overload
        /// and the long is compared as a double. 9999999999 passes and 10000000000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }

        /// <summary>
        /// Uses the same ten-digit double-based bound as Contato.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long NroProvidencia { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Usuario { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int FormaContato { get; set; }

        [Required]
        public char TipoProvidencia { get; set; }

        [Required]
        public char SubTipoProvidencia { get; set; }

        [Required]
        public DateTime DtaProvidencia { get; set; }

        /// <summary>
        /// As in the full model, null, empty and whitespace-only text fail Required, and text over
        /// 2000 characters fails MaxLength.
        /// </summary>
        [MaxLength(2000)]
        [Required]
        public string DesProvidencia { get; set; }

        [Required]
        public char AtivoPassivo { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int UsuarioEncaminhado { get; set; }
    }

    /// <summary>
    /// A plain carrier with no validation attributes. Its int, long and DateTime values default to
    /// 0 or MinValue, while the string? and nullable char and DateTime fields may be absent.
    /// </summary>
    public class ObterRegistrosEnvioVisitasRennotia
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Providencia { get; set; }
        public DateTime DtaProvidencia { get; set; }
        public int Cliente { get; set; }
        public string? ClassificacaoRennotia { get; set; }
        public string? ClassePecasRennotia { get; set; }
        public string? ClasseOficinaRennotia { get; set; }
        public string? IDCRennotia { get; set; }
        public char? RennotiaAcaoMkt { get; set; }
        public DateTime? RennotiaDtaAcaoMkt { get; set; }
    }

    /// <summary>
    /// Carries one optional status identifier alongside the Empresa, Revenda, Contato and
    /// Providencia values, with no validation.
    /// </summary>
    public class GravarLeadStatusOportunidadeRennotia
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Providencia { get; set; }
        public string? IdStatusOportunidade { get; set; }
    }

    /// <summary>
    /// Inherits every property and attribute of InsereCacProvidenciaNaoCompareceu, so validating
    /// this type applies all of those ranges and Required rules. Cliente and OvAvaliarPotencial are
    /// unvalidated and may be null.
    /// </summary>
    public class InsereCacProvidenciaPeriodoTroca : InsereCacProvidenciaNaoCompareceu
    {
        public int? Cliente { get; set; }
        public char? OvAvaliarPotencial { get; set; }
    }
}
