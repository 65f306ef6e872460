/*
 * Carries one row of a wide parameter table as plain auto-properties, each bound to a database
 * column name through the Schema [Column] attribute and extending the members inherited from
 * VeiParametroBaseModel. There is no logic: a data mapper or serializer fills the properties,
 * other code reads them, and nothing runs between the two. The [Required], [Range] and [MaxLength]
 * attributes are only metadata and take effect only when a DataAnnotations validator, such as
 * Validator.TryValidateObject with validateAllProperties set to true, is run over the instance.
 * Each instance holds its own values, and no call order is required.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Every property is an independent get/set pair, so no setter checks or adjusts another
    /// property. Values that break the declared rules can be stored freely and are reported only
    /// when validation runs. Each property binds to its column through the string in its [Column]
    /// attribute, not through its position in the class or its C# name, so the declaration order
    /// here has no effect on mapping.
    /// </summary>
    public class VeiParametroGeralModel : VeiParametroBaseModel
    {
        /// <summary>
        /// Nullable value types such as this int? let a NULL column come back as null instead of 0,
        /// so "not set" stays distinct from a stored zero. Reading .Value while HasValue is false
        /// throws InvalidOperationException, so callers should use HasValue, GetValueOrDefault() or
        /// ?? before treating one of these as a number.
        /// </summary>
        [Column("UB_PADRAO")]
        public int? UbPadrao { get; set; }

        [Column("UF_PADRAO")]
        public int? UfPadrao { get; set; }

        /// <summary>
        /// Because char is a value type, it can never be null, so [Required] always passes for it.
        /// An instance whose field was never assigned holds the default '\0' and still validates.
        /// The same applies to every required char and required int/long property in this class.
        /// Only the [Range] attributes on the numeric ones and the string checks can actually fail.
        /// </summary>
        [Required]
        [Column("IMPRIME_VALOR_OPCIONAIS")]
        public char ImprimeValorOpcionais { get; set; }

        [Required]
        [Column("IMPRIME_VALOR_OPCIONAIS_REL")]
        public char ImprimeValorOpcionaisRel { get; set; }

        [Required]
        [Column("IMPRIME_DESCRICAO_OPCIONAIS")]
        public char ImprimeDescricaoOpcionais { get; set; }

        [Required]
        [Column("IMPRIME_CODIGO_OPCIONAIS")]
        public char ImprimeCodigoOpcionais { get; set; }

        [Required]
        [Column("VAL_VEICULO_C_R")]
        public char ValVeiculoCR { get; set; }

        /// <summary>
        /// On a string, [Required] rejects null, "" and whitespace-only text, because
        /// AllowEmptyStrings is false by default. [MaxLength(10)] counts characters, so a valid
        /// value has between one and ten characters with at least one that is not whitespace. An
        /// 11-character string fails, and so do "" and "   ", which fail Required instead.
        /// </summary>
        [Required]
        [Column("ORDEM_CLASSIFICACAO")]
        [MaxLength(10)]
        public string OrdemClassificacao { get; set; }

        [Required]
        [Column("PROPOSTA_VEI_RESERVADO")]
        public char PropostaVeiReservado { get; set; }

        [Required]
        [Column("VINCULA_FINANCEIRO")]
        public char VinculaFinanceiro { get; set; }

        [Required]
        [Column("FINANCEIRO_ENTREGA")]
        public char FinanceiroEntrega { get; set; }

        [Required]
        [Column("RESERVA_NEGOCIACAO")]
        public char ReservaNegociacao { get; set; }

        /// <summary>
        /// The bounds are inclusive integers: 0 and 999 pass, while 1000 fails with the Portuguese
        /// message given here. A negative value such as -5 also fails, even though it has only one
        /// digit, because the lower bound is 0. The message mentions only the digit count.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("TEMPO_MAXIMO_RESERVA")]
        public int TempoMaximoReserva { get; set; }

        [Required]
        [Column("DTA_CALCULO_ESTOQUE")]
        public char DtaCalculoEstoque { get; set; }

        /// <summary>
        /// Required plus MaxLength(5) means one to five characters, not all whitespace. The same
        /// pair of rules applies to PrefixoUsado below. Each prefix is checked on its own, so
        /// nothing here ties it to its numeric counterpart.
        /// </summary>
        [Required]
        [Column("PREFIXO_NOVO")]
        [MaxLength(5)]
        public string PrefixoNovo { get; set; }

        /// <summary>
        /// The numeric counterpart of a prefix is validated separately, over 0 to 99999 inclusive:
        /// 99999 passes and 100000 fails. NumeroUsado is declared before PrefixoUsado, while
        /// NumeroNovo comes after it. Only the column names matter for binding, so this ordering
        /// has no effect.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("NUMERO_USADO")]
        public int NumeroUsado { get; set; }

        [Required]
        [Column("PREFIXO_USADO")]
        [MaxLength(5)]
        public string PrefixoUsado { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("NUMERO_NOVO")]
        public int NumeroNovo { get; set; }

        /// <summary>
        /// The upper bound 9999999999 does not fit in int, so this attribute uses the
        /// RangeAttribute(double, double) constructor, and the long value is compared as a double.
        /// For example, 9999999999 passes and 10000000000 fails. Any long of up to ten digits
        /// converts exactly, so the comparison stays precise inside this range.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("TIPO_CONTATO")]
        public long TipoContato { get; set; }

        /// <summary>
        /// Same ten-digit rule as TipoContato above. The two are checked independently, so no
        /// relation between the two values is enforced.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("SUB_TIPO_CONTATO")]
        public long SubTipoContato { get; set; }

        /// <summary>
        /// Int range 0 to 9999 inclusive: 9999 passes and 10000 fails. OrigemTrafego below uses the
        /// same bounds and message.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("FORMA_CONTATO")]
        public int FormaContato { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ORIGEM_TRAFEGO")]
        public int OrigemTrafego { get; set; }

        /// <summary>
        /// This is the last required property before a long run of optional ones. From here down,
        /// most properties are nullable, so null values reach the column as NULL instead of a
        /// default.
        /// </summary>
        [Required]
        [Column("IMPRIME_INFO_COMPL")]
        public char ImprimeInfoCompl { get; set; }

        /// <summary>
        /// Without [Required], null passes, and "" also passes because its length 0 is within the
        /// limit. A string such as "ABCD" fails MaxLength(3). The other three-character transaction
        /// properties below, such as TipoTransacaoVenda and TipoTransacaoCvd, follow the same rule.
        /// </summary>
        [Column("TIPO_TRANSACAO")]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        [Column("DEPARTAMENTO")]
        public int? Departamento { get; set; }

        [Column("VIA_TRANSPORTE")]
        public int? ViaTransporte { get; set; }

        [Column("FORNECEDOR")]
        public int? Fornecedor { get; set; }

        [Column("SITUACAO")]
        [MaxLength(2)]
        public string Situacao { get; set; }

        [Column("CATEGORIA")]
        public int? Categoria { get; set; }

        /// <summary>
        /// For a char? flag, a comparison like TipoComercializacao == 'X' is false when the value
        /// is null, because the lifted == operator treats null as unequal to any char. Code that
        /// must treat "not set" as a particular code has to test HasValue or use ?? explicitly.
        /// </summary>
        [Column("TIPO_COMERCIALIZACAO")]
        public char? TipoComercializacao { get; set; }

        [Column("TRIBUTA_VEICULO")]
        public int? TributaVeiculo { get; set; }

        [Column("TRIBUTA_FRETE")]
        public int? TributaFrete { get; set; }

        [Column("TRIBUTA_SEGURO")]
        public int? TributaSeguro { get; set; }

        [Column("INTEGRA_OS_INTERNA")]
        public char? IntegraOsInterna { get; set; }

        [Column("TRIBUTA_OPCIONAIS")]
        public int? TributaOpcionais { get; set; }

        [Column("CODFISCAL_OPERACAO")]
        public int? CodfiscalOperacao { get; set; }

        [Column("DESPESA")]
        public int? Despesa { get; set; }

        [Column("SITUACAO_AUXILIAR")]
        [MaxLength(2)]
        public string SituacaoAuxiliar { get; set; }

        [Column("CATEGORIA_OS")]
        public int? CategoriaOs { get; set; }

        [Column("FONTE")]
        public int? Fonte { get; set; }

        [Required]
        [Column("BLOQ_ATEND_OUTRO_USUARIO")]
        public char BloqAtendOutroUsuario { get; set; }

        [Required]
        [Column("BLOQ_VEICULO_NEGOCIACAO")]
        public char BloqVeiculoNegociacao { get; set; }

        [Column("FI_OBRIGATORIO")]
        public char? FiObrigatorio { get; set; }

        [Column("CONDICAO_FINANCIAMENTO")]
        public int? CondicaoFinanciamento { get; set; }

        /// <summary>
        /// decimal? stores base-10 values exactly, so a figure such as 0.1 round-trips through the
        /// column without binary rounding. Arithmetic across these decimal properties needs no
        /// casts as long as null is handled first.
        /// </summary>
        [Column("PER_RESULTADO_FINAL")]
        public decimal? PerResultadoFinal { get; set; }

        [Column("PER_QUANTIDADE_ATINGIDA")]
        public decimal? PerQuantidadeAtingida { get; set; }

        [Column("PER_VALOR_ATINGIDO")]
        public decimal? PerValorAtingido { get; set; }

        [Column("PER_QUALITATIVO")]
        public decimal? PerQualitativo { get; set; }

        /// <summary>
        /// Unlike the decimal? properties around it, this one and MinimoUsados are double?. C# has
        /// no implicit conversion between double and decimal, so comparing or adding them to a
        /// decimal such as PerComissaoWeb needs an explicit cast, and converting to decimal throws
        /// OverflowException for values outside decimal's range.
        /// </summary>
        [Column("MINIMO_NOVOS_E_WEB")]
        public double? MinimoNovosEWeb { get; set; }

        [Column("MINIMO_USADOS")]
        public double? MinimoUsados { get; set; }

        [Column("DESPESAS_ADM_NOVOS")]
        public decimal? DespesasAdmNovos { get; set; }

        [Column("DESPESAS_ADM_USADOS")]
        public decimal? DespesasAdmUsados { get; set; }

        [Column("PER_COMISSAO_WEB")]
        public decimal? PerComissaoWeb { get; set; }

        /// <summary>
        /// A DateTime? that is null stands for a missing date. The property carries no time-zone
        /// information of its own, so any Kind or offset handling is left to the code that reads
        /// it.
        /// </summary>
        [Column("DTA_ULT_CALC_CUSTO")]
        public DateTime? DtaUltCalcCusto { get; set; }

        [Column("TIPO_TRANSACAO_VENDA")]
        [MaxLength(3)]
        public string TipoTransacaoVenda { get; set; }

        [Column("DTA_ULTIMA_AGENDA")]
        public DateTime? DtaUltimaAgenda { get; set; }

        /// <summary>
        /// Another required char. As with the fields above, [Required] cannot fail here, so an
        /// unassigned value is stored as '\0'. ConcederDescBonus below behaves the same way.
        /// </summary>
        [Required]
        [Column("IMPRIME_BONUS_NF")]
        public char ImprimeBonusNf { get; set; }

        [Required]
        [Column("CONCEDER_DESC_BONUS")]
        public char ConcederDescBonus { get; set; }

        [Column("DEPARTAMENTO_USADO")]
        public int? DepartamentoUsado { get; set; }

        [Column("CATEGORIA_USADO")]
        public int? CategoriaUsado { get; set; }

        [Column("FORMULA_USADO")]
        [MaxLength(10)]
        public string FormulaUsado { get; set; }

        [Column("FONTE_USADO")]
        public int? FonteUsado { get; set; }

        [Column("TIPO_COMERCIALIZACAO_USADO")]
        public char? TipoComercializacaoUsado { get; set; }

        [Column("MOTIVO_USADO")]
        public int? MotivoUsado { get; set; }

        [Column("OBSERVACAO_PROPOSTA")]
        public int? ObservacaoProposta { get; set; }

        [Column("INTERESSE_OBRIGATORIO")]
        public char? InteresseObrigatorio { get; set; }

        [Column("IMPRIME_HORA_PROPOSTA")]
        public char? ImprimeHoraProposta { get; set; }

        [Column("QUE_CHECKLIST")]
        public long? QueChecklist { get; set; }

        [Column("FINANCEIRO_PORTARIA")]
        public char? FinanceiroPortaria { get; set; }

        [Column("CONTA")]
        public int? Conta { get; set; }

        /// <summary>
        /// A required char set among optional char? flags. It is the only non-nullable property
        /// between DtaUltimaAgenda and UtilizaPrecoPacote, so it never maps NULL.
        /// </summary>
        [Required]
        [Column("FATURAMENTO_LEASING")]
        public char FaturamentoLeasing { get; set; }

        [Column("UTILIZA_WEBMOTORS")]
        public char? UtilizaWebmotors { get; set; }

        [Column("CONTA_RETORNO_TAC")]
        public int? ContaRetornoTac { get; set; }

        [Column("CONTA_RETORNO_PLUS")]
        public int? ContaRetornoPlus { get; set; }

        [Column("CONTA_RETORNO_SEGURO")]
        public int? ContaRetornoSeguro { get; set; }

        [Column("CONTA_RETORNO_OUTROS")]
        public int? ContaRetornoOutros { get; set; }

        [Column("AVALIACAO_OBRIGATORIA")]
        public char? AvaliacaoObrigatoria { get; set; }

        [Column("GERAR_AGENDA_ENTREGA")]
        public char? GerarAgendaEntrega { get; set; }

        [Column("PRAZO_ENTREGA_VEICULO")]
        public int? PrazoEntregaVeiculo { get; set; }

        [Column("QTD_ENTREGA_DIA")]
        public int? QtdEntregaDia { get; set; }

        [Column("DTA_LIMITE_VER_PROPOSTA")]
        public DateTime? DtaLimiteVerProposta { get; set; }

        [Column("RECEBE_NOTA_VEICNV")]
        public char? RecebeNotaVeicnv { get; set; }

        [Column("SITUACAO_VD")]
        [MaxLength(2)]
        public string SituacaoVd { get; set; }

        [Column("PEDIDO_OBRIGATORIO")]
        public char? PedidoObrigatorio { get; set; }

        [Column("SITUACAO_RECEBERVEIC")]
        [MaxLength(2)]
        public string SituacaoReceberveic { get; set; }

        [Column("ATUALIZA_CUSTO")]
        public char? AtualizaCusto { get; set; }

        [Column("AGENDA_ENTREGA_MULTI_EMP")]
        public char? AgendaEntregaMultiEmp { get; set; }

        [Column("KM_MEDIA_PROPOSTA")]
        public char? KmMediaProposta { get; set; }

        /// <summary>
        /// A free-text column capped at 200 characters and optional, so null and "" both pass. The
        /// value is a single string with no structure checked here, so any format inside it is up
        /// to whoever reads it.
        /// </summary>
        [Column("TRANSACAO_SEM_AVALIACAO")]
        [MaxLength(200)]
        public string TransacaoSemAvaliacao { get; set; }

        [Column("CONTA_RETORNO_BONUS")]
        public int? ContaRetornoBonus { get; set; }

        [Column("TIPO_RETORNO_CORTESIA")]
        public char? TipoRetornoCortesia { get; set; }

        [Column("CLIENTE_BONUS")]
        public int? ClienteBonus { get; set; }

        /// <summary>
        /// Unlike TempoMaximoReserva, this nullable int has no [Range], so validation puts no
        /// three-digit cap on it and accepts negative values too.
        /// </summary>
        [Column("TEMPO_MAXIMO_RESERVA_PEDIDO")]
        public int? TempoMaximoReservaPedido { get; set; }

        [Column("REVENDA_GRAVAR_AGENDA")]
        public char? RevendaGravarAgenda { get; set; }

        [Column("BICMS_VUSADO_DIFERENTE")]
        public char? BicmsVusadoDiferente { get; set; }

        [Column("TIPO_RETORNO_ACESSORIOS")]
        public char? TipoRetornoAcessorios { get; set; }

        [Column("EMITE_OBS_CORVENINT")]
        public char? EmiteObsCorvenint { get; set; }

        /// <summary>
        /// A nullable DateTime among char? flags. When null, any date comparison made with it in
        /// lifted form (&lt;, &gt;) yields false.
        /// </summary>
        [Column("DTA_LIMITE_GARANTIA")]
        public DateTime? DtaLimiteGarantia { get; set; }

        [Column("HABILITAR_CHECK_APROV_FIN")]
        public char? HabilitarCheckAprovFin { get; set; }

        [Column("PESQUISA_TEST_DRIVE")]
        public char? PesquisaTestDrive { get; set; }

        [Column("LISTA_PADRAO_ENTREGA")]
        public int? ListaPadraoEntrega { get; set; }

        [Column("INVENTARIO_PERSONALIZADO")]
        public char? InventarioPersonalizado { get; set; }

        [Column("AVISAR_INTERESSE_ABERTO")]
        public char? AvisarInteresseAberto { get; set; }

        [Column("HORARIO_TESTDRIVE")]
        public int? HorarioTestdrive { get; set; }

        [Column("HORARIO_TESTDRIVE_SABADO")]
        public int? HorarioTestdriveSabado { get; set; }

        [Column("OBRIGAR_NOTIFICACAO")]
        public char? ObrigarNotificacao { get; set; }

        [Column("OBRIGA_APROV_SAIDAVEIC")]
        public char? ObrigaAprovSaidaveic { get; set; }

        [Column("BPISCOFINS_VUSADO_DIFERENTE")]
        public char? BpiscofinsVusadoDiferente { get; set; }

        [Column("TEXTO_NFE")]
        [MaxLength(120)]
        public string TextoNfe { get; set; }

        [Column("VALIDA_VALVEICULO_PRECO_MINIMO")]
        public char? ValidaValveiculoPrecoMinimo { get; set; }

        [Column("MOTIVO_NOVO")]
        public int? MotivoNovo { get; set; }

        [Column("OTIMIZA_PROCESSO")]
        public char? OtimizaProcesso { get; set; }

        [Column("LUGAR_LEASING")]
        public char? LugarLeasing { get; set; }

        [Column("BLOQ_SAIDA_PROPOSTA_APROVADA")]
        public char? BloqSaidaPropostaAprovada { get; set; }

        [Column("DESPESA_NOTA_DESPESA")]
        public int? DespesaNotaDespesa { get; set; }

        [Column("REGISTRAR_INTERESSE_TESTDRIVE")]
        public char? RegistrarInteresseTestdrive { get; set; }

        [Column("PREENCHER_PESQUISA_TESTDRIVE")]
        public char? PreencherPesquisaTestdrive { get; set; }

        [Column("USA_PROPOSTA_DOCUMENTO")]
        public char? UsaPropostaDocumento { get; set; }

        [Column("DOC_PROPOSTA")]
        public long? DocProposta { get; set; }

        [Column("TIPO_TRANSACAO_VENDA_USADO")]
        [MaxLength(3)]
        public string TipoTransacaoVendaUsado { get; set; }

        [Column("FICHA_CADASTRAL_PF")]
        public long? FichaCadastralPf { get; set; }

        [Column("FICHA_CADASTRAL_PJ")]
        public long? FichaCadastralPj { get; set; }

        /// <summary>
        /// Declared as a required char, while UtilizaPrecoEdicao just below is a nullable char?.
        /// The first can never be NULL in the mapped row, but the second can.
        /// </summary>
        [Required]
        [Column("UTILIZA_PRECO_PACOTE")]
        public char UtilizaPrecoPacote { get; set; }

        [Column("UTILIZA_PRECO_EDICAO")]
        public char? UtilizaPrecoEdicao { get; set; }

        [Column("TRANSACAO_INTERNA")]
        [MaxLength(3)]
        public string TransacaoInterna { get; set; }

        [Column("CHAVE_FIB")]
        [MaxLength(50)]
        public string ChaveFib { get; set; }

        [Column("LOJA_FIB")]
        [MaxLength(5)]
        public string LojaFib { get; set; }

        [Column("CONTA_RETORNO_PLUS_META")]
        public int? ContaRetornoPlusMeta { get; set; }

        [Column("CONDICAO_ENTRADA_ESPECIE")]
        public int? CondicaoEntradaEspecie { get; set; }

        [Column("CONDICAO_ENTRADA_USADO")]
        public int? CondicaoEntradaUsado { get; set; }

        [Column("CONDICAO_TROCO")]
        public int? CondicaoTroco { get; set; }

        [Column("MOSTRAR_CONT_ABERTOS")]
        public char? MostrarContAbertos { get; set; }

        [Column("BLOQUEIA_AGENDA_ENTR_OS_INT")]
        public char? BloqueiaAgendaEntrOsInt { get; set; }

        [Column("BLOQUEIA_AGENDA_ENTR_OS_EXT")]
        public char? BloqueiaAgendaEntrOsExt { get; set; }

        [Column("BLOQUEIA_AGENDA_ENTR_OS_REV")]
        public char? BloqueiaAgendaEntrOsRev { get; set; }

        [Column("BLOQUEIA_AGENDA_ENTR_OS_GAR")]
        public char? BloqueiaAgendaEntrOsGar { get; set; }

        [Column("CONS_CLIENTE_SAIDA_DEMO")]
        public char? ConsClienteSaidaDemo { get; set; }

        [Column("URL_FIB")]
        [MaxLength(200)]
        public string UrlFib { get; set; }

        /// <summary>
        /// Typed as DateTime? despite the wording of its name, so any hour count must be read from
        /// its time part by the consuming code. Numeric arithmetic on it does not apply.
        /// </summary>
        [Column("MINIMO_HORAS_AGENDAMENTO")]
        public DateTime? MinimoHorasAgendamento { get; set; }

        [Column("BLOQUEAR_ALTERACAO_PROPOSTA")]
        public char? BloquearAlteracaoProposta { get; set; }

        [Column("TIPO_TRANSACAO_DEV_DEMO")]
        [MaxLength(3)]
        public string TipoTransacaoDevDemo { get; set; }

        [Column("KM_MEDIA_AGENDA")]
        public char? KmMediaAgenda { get; set; }

        [Column("USA_AVALIACAO_DOCUMENTO")]
        public char? UsaAvaliacaoDocumento { get; set; }

        [Column("DOC_AVALIACAO")]
        public long? DocAvaliacao { get; set; }

        [Column("OBRIGAR_TITULO_ORIGEM")]
        public char? ObrigarTituloOrigem { get; set; }

        [Column("TEMPO_ANALISE")]
        public int? TempoAnalise { get; set; }

        [Column("CHAVE_PARCEIRO_2PROCESS")]
        [MaxLength(40)]
        public string ChaveParceiro2process { get; set; }

        [Column("TRANSACAO_APROV_SAIDAVEIC")]
        [MaxLength(200)]
        public string TransacaoAprovSaidaveic { get; set; }

        [Column("QTDE_PROPOSTAS")]
        public int? QtdePropostas { get; set; }

        [Column("CONSULTAR_RETORNO_FIN")]
        public char? ConsultarRetornoFin { get; set; }

        /// <summary>
        /// At 1000 characters, this is the largest MaxLength in the class. It is optional, so null
        /// or "" pass.
        /// </summary>
        [Column("AREA_ATUACAO")]
        [MaxLength(1000)]
        public string AreaAtuacao { get; set; }

        [Column("OBRIGAR_WEBMOTORS_AVALIACAO")]
        public char? ObrigarWebmotorsAvaliacao { get; set; }

        [Column("CONSIDERAR_FINAL_SEMANA")]
        public char? ConsiderarFinalSemana { get; set; }

        [Column("DIF_AVALIACAO_ENTRADA")]
        public int? DifAvaliacaoEntrada { get; set; }

        [Column("DIF_AVALIACAO_SAIDA")]
        public int? DifAvaliacaoSaida { get; set; }

        [Column("VINCULAR_MODELOACESS")]
        public char? VincularModeloacess { get; set; }

        [Column("DEPTO_VENDEDOR_PROPOSTA")]
        public char? DeptoVendedorProposta { get; set; }

        [Column("COD_PROPOSTA_ESPECIAL")]
        public int? CodPropostaEspecial { get; set; }

        [Column("OBRIGAR_FOTO_CONSULTA_MULTAS")]
        public char? ObrigarFotoConsultaMultas { get; set; }

        [Column("DESCVEICULO_MODELO")]
        public char? DescveiculoModelo { get; set; }

        [Column("DESCVEICULO_PRETENDIDO")]
        public char? DescveiculoPretendido { get; set; }

        [Column("CONTA_RETORNO_REBATE")]
        public int? ContaRetornoRebate { get; set; }

        [Column("PER_FATURAMENTO")]
        public decimal? PerFaturamento { get; set; }

        [Column("LISTA_PADRAO_PROPOSTA")]
        public int? ListaPadraoProposta { get; set; }

        [Column("OBRIGAR_OPCIONAL_AVAL")]
        public char? ObrigarOpcionalAval { get; set; }

        [Column("EXCLUIR_AGENDA_ENTREGA")]
        public char? ExcluirAgendaEntrega { get; set; }

        [Column("VALIDA_ORIGEM_NOTA_DESPESA")]
        public char? ValidaOrigemNotaDespesa { get; set; }

        [Column("USA_PCT_BASE_PISCOFINS_VEICULO")]
        public char? UsaPctBasePiscofinsVeiculo { get; set; }

        /// <summary>
        /// These day counts are plain nullable ints with no [Range], so zero, negative and very
        /// large values all pass validation. Any bounds are up to the code that uses them.
        /// </summary>
        [Column("DIAS_ANALISE_AVALIACOES")]
        public int? DiasAnaliseAvaliacoes { get; set; }

        [Column("BLOQ_AVAL_VEIC_JA_AVALIADOS")]
        public char? BloqAvalVeicJaAvaliados { get; set; }

        [Column("DIAS_CAL_AUT_DATA_AVALIACAO")]
        public int? DiasCalAutDataAvaliacao { get; set; }

        [Column("IMP_DTA_PREV_PROPOSTA")]
        public char? ImpDtaPrevProposta { get; set; }

        [Column("OBSERVACAO_PROPOSTA1")]
        public int? ObservacaoProposta1 { get; set; }

        [Column("CONGELAR_VALORES_PROPOSTA")]
        public char? CongelarValoresProposta { get; set; }

        [Column("BLOQ_ENTREGA_DOMINGO_FERIADO")]
        public char? BloqEntregaDomingoFeriado { get; set; }

        [Column("UTILIZA_INTEGRACAO_VMOTORS")]
        public char? UtilizaIntegracaoVmotors { get; set; }

        [Column("WEB_VMOTORS_API")]
        [MaxLength(100)]
        public string WebVmotorsApi { get; set; }

        [Column("ACESSO_VMOTORS")]
        [MaxLength(60)]
        public string AcessoVmotors { get; set; }

        [Column("CHAVE_VMOTORS")]
        [MaxLength(60)]
        public string ChaveVmotors { get; set; }

        [Column("COND_PAGTO_ICMS_ST")]
        public int? CondPagtoIcmsSt { get; set; }

        [Column("DIAS_COND_PAGTO_ICMS_ST")]
        public int? DiasCondPagtoIcmsSt { get; set; }

        [Column("COPIAR_DESPESAS")]
        public char? CopiarDespesas { get; set; }

        [Column("IMPRIME_LINHA_DESCONTO")]
        public char? ImprimeLinhaDesconto { get; set; }

        [Column("OBRIGAR_DTA_GARANTIA_USADO")]
        public char? ObrigarDtaGarantiaUsado { get; set; }

        [Column("IMPRIME_IMAGENS_AVALIACAO")]
        public char? ImprimeImagensAvaliacao { get; set; }

        [Column("HABILITAR_NFEMITIDA_FI")]
        public char? HabilitarNfemitidaFi { get; set; }

        [Column("IMPRIME_OPCIONAIS_PROPOSTA")]
        public char? ImprimeOpcionaisProposta { get; set; }

        [Column("OBSERVACAO_FORMACAO")]
        public int? ObservacaoFormacao { get; set; }

        [Column("CALCULO_TRIBUTOS")]
        public char? CalculoTributos { get; set; }

        /// <summary>
        /// The two title strings are capped at 50 characters each and checked independently. Both
        /// are optional, so one may be set while the other is null.
        /// </summary>
        [Column("TITULO_PROPOSTA_ABERTA")]
        [MaxLength(50)]
        public string TituloPropostaAberta { get; set; }

        [Column("TITULO_PROPOSTA_APROVADA")]
        [MaxLength(50)]
        public string TituloPropostaAprovada { get; set; }

        [Column("BUSCA_DESPESA_EMPRESAS")]
        public char? BuscaDespesaEmpresas { get; set; }

        [Column("DES_CONDICAO_PADRAO_NFE")]
        [MaxLength(30)]
        public string DesCondicaoPadraoNfe { get; set; }

        [Column("UTILIZA_VAL_PED_CLIENTE_AVAL")]
        public char? UtilizaValPedClienteAval { get; set; }

        [Column("ALTERAR_VAL_AVALIACAO_PROPOSTA")]
        public char? AlterarValAvaliacaoProposta { get; set; }

        [Column("VINCULA_PROPOSTA_QUITADA")]
        public char? VinculaPropostaQuitada { get; set; }

        /// <summary>
        /// A directory string limited to 150 characters. Only its length is validated, so nothing
        /// here checks whether the path exists or is well formed. DirPastaDocVinculado below has
        /// the same rule with a 200-character limit.
        /// </summary>
        [Column("DIR_PASTA_ANEXOS")]
        [MaxLength(150)]
        public string DirPastaAnexos { get; set; }

        [Column("BLOQ_PROPOSTA_VEIC_MAIS_NOVO")]
        public char? BloqPropostaVeicMaisNovo { get; set; }

        [Column("OBRIGA_NCM_RECEB_VENDA")]
        public char? ObrigaNcmRecebVenda { get; set; }

        [Column("BLOQ_ENV_APROV_GER_PROSPEC")]
        public char? BloqEnvAprovGerProspec { get; set; }

        [Column("BLOQ_ENV_APROV_GER_LISTA_NEGRA")]
        public char? BloqEnvAprovGerListaNegra { get; set; }

        [Column("DEPTO_NF_ENTRADA_TRANSF_VN")]
        public int? DeptoNfEntradaTransfVn { get; set; }

        [Column("DEPTO_NF_ENTRADA_TRANSF_VU")]
        public int? DeptoNfEntradaTransfVu { get; set; }

        [Column("BLOQUEAR_NF_ENTRADA_TRANSF")]
        public char? BloquearNfEntradaTransf { get; set; }

        [Column("TIPO_TRANSACAO_ENTR_TRANSF_VN")]
        [MaxLength(3)]
        public string TipoTransacaoEntrTransfVn { get; set; }

        [Column("TIPO_TRANSACAO_ENTR_TRANSF_VU")]
        [MaxLength(3)]
        public string TipoTransacaoEntrTransfVu { get; set; }

        [Column("BLOQUEAR_DTA_ENTRADA")]
        public char? BloquearDtaEntrada { get; set; }

        [Column("BLOQ_AVALICAO_DUPLICADA")]
        public char? BloqAvalicaoDuplicada { get; set; }

        [Column("OBRIGAR_VENDA_PERDIDA")]
        public char? ObrigarVendaPerdida { get; set; }

        [Column("CONSISTE_BASE_ICMS")]
        public char? ConsisteBaseIcms { get; set; }

        [Column("OBRIGA_SERV_PERIODICO")]
        public char? ObrigaServPeriodico { get; set; }

        [Column("DIR_PASTA_DOC_VINCULADO")]
        [MaxLength(200)]
        public string DirPastaDocVinculado { get; set; }

        [Column("BICMS_VUSADO_DIFER_FORA_UF")]
        public char? BicmsVusadoDiferForaUf { get; set; }

        /// <summary>
        /// Seven related char? flags follow, one per suffix. Each is stored and validated alone, so
        /// any combination of set, unset or null values is accepted.
        /// </summary>
        [Column("BLOQ_OPC_FS_PROP_ABERTA")]
        public char? BloqOpcFsPropAberta { get; set; }

        [Column("BLOQ_OPC_FS_PROP_PENDENTE")]
        public char? BloqOpcFsPropPendente { get; set; }

        [Column("BLOQ_OPC_FS_PROP_APROVGEREN")]
        public char? BloqOpcFsPropAprovgeren { get; set; }

        [Column("BLOQ_OPC_FS_PROP_APROVFINAN")]
        public char? BloqOpcFsPropAprovfinan { get; set; }

        [Column("BLOQ_OPC_FS_PROP_NFEMITIDA")]
        public char? BloqOpcFsPropNfemitida { get; set; }

        [Column("BLOQ_OPC_FS_PROP_CANCELADA")]
        public char? BloqOpcFsPropCancelada { get; set; }

        [Column("BLOQ_OPC_FS_PROP_ENCERRADA")]
        public char? BloqOpcFsPropEncerrada { get; set; }

        /// <summary>
        /// These counterparts of TipoContato, SubTipoContato, FormaContato and OrigemTrafego are
        /// nullable and carry no [Range]. Unlike the required originals above, they accept null and
        /// have no digit limit in validation.
        /// </summary>
        [Column("TIPO_CONTATO_CVD")]
        public long? TipoContatoCvd { get; set; }

        [Column("SUB_TIPO_CONTATO_CVD")]
        public long? SubTipoContatoCvd { get; set; }

        [Column("FORMA_CONTATO_CVD")]
        public int? FormaContatoCvd { get; set; }

        [Column("ORIGEM_TRAFEGO_CVD")]
        public int? OrigemTrafegoCvd { get; set; }

        [Column("TIPO_TRANSACAO_CVD")]
        [MaxLength(3)]
        public string TipoTransacaoCvd { get; set; }

        [Column("TRIBUTA_CVD")]
        public int? TributaCvd { get; set; }

        [Column("CODFISCAL_OPERACAO_CVD")]
        public int? CodfiscalOperacaoCvd { get; set; }

        [Column("CLIENTE_CVD")]
        public int? ClienteCvd { get; set; }

        [Column("DES_INTERMEDIACAO_CVD")]
        [MaxLength(100)]
        public string DesIntermediacaoCvd { get; set; }

        [Column("ENVIAR_TODAS_VENDAS_FIB")]
        public char? EnviarTodasVendasFib { get; set; }

        [Column("SOBREPOR_OBSERVACOES_FIB")]
        public char? SobreporObservacoesFib { get; set; }

        [Column("IMPORTAR_AGREGADOS_FIB")]
        public char? ImportarAgregadosFib { get; set; }

        [Column("SOBREPOR_CONDPAGTO_FIB")]
        public char? SobreporCondpagtoFib { get; set; }

        [Column("ALTERAR_AGREGADOS_FIB")]
        public char? AlterarAgregadosFib { get; set; }

        [Column("ALTERAR_RECEITAS_FIB")]
        public char? AlterarReceitasFib { get; set; }

        [Column("CONTA_RETORNO_CORTESIA")]
        public int? ContaRetornoCortesia { get; set; }

        [Column("SITUACAO_FABRICA_VD")]
        [MaxLength(2)]
        public string SituacaoFabricaVd { get; set; }

        [Column("OBS_PADRAO_ASSINATURA")]
        [MaxLength(200)]
        public string ObsPadraoAssinatura { get; set; }

        [Column("OBRIGAR_VLRVENDA_AVAL")]
        public char? ObrigarVlrvendaAval { get; set; }

        [Column("ATUALIZA_CUSTEIO_HISTORICO")]
        public char? AtualizaCusteioHistorico { get; set; }

        [Column("FATURAMENTO_CDC")]
        public char? FaturamentoCdc { get; set; }

        [Column("SITUACAO_BLOQUEIO")]
        [MaxLength(2)]
        public string SituacaoBloqueio { get; set; }

        [Column("OBSERVACAO_PORTARIA")]
        public int? ObservacaoPortaria { get; set; }

        [Column("BLOQ_VENDA_SEM_NF_USADO")]
        public char? BloqVendaSemNfUsado { get; set; }

        [Column("BLOQ_VERIFICA_ICMS_RETIDO")]
        public char? BloqVerificaIcmsRetido { get; set; }

        [Column("BAIXAR_ADIANTAMENTO_VD")]
        public char? BaixarAdiantamentoVd { get; set; }

        [Column("ATUALIZAR_CEST_CADVEIC")]
        public char? AtualizarCestCadveic { get; set; }

        [Column("TIPO_TRANSACAO_SAIDA_TRANSF_VN")]
        [MaxLength(3)]
        public string TipoTransacaoSaidaTransfVn { get; set; }

        [Column("TIPO_TRANSACAO_SAIDA_TRANSF_VU")]
        [MaxLength(3)]
        public string TipoTransacaoSaidaTransfVu { get; set; }

        [Column("REC_TRANSF_OUTRA_REVENDA")]
        public char? RecTransfOutraRevenda { get; set; }

        [Column("FAZ_TRANSF_OUTRA_REVENDA")]
        public char? FazTransfOutraRevenda { get; set; }

        [Column("CONDICAO_ENTRADA_TRAN_VN")]
        public int? CondicaoEntradaTranVn { get; set; }

        [Column("CONDICAO_ENTRADA_TRAN_VU")]
        public int? CondicaoEntradaTranVu { get; set; }

        [Column("CONDICAO_SAIDA_TRAN_VN")]
        public int? CondicaoSaidaTranVn { get; set; }

        [Column("CONDICAO_SAIDA_TRAN_VU")]
        public int? CondicaoSaidaTranVu { get; set; }

        [Column("FONTE_TRANSFERENCIA")]
        public int? FonteTransferencia { get; set; }

        [Column("MOTIVO_TRANSFERENCIA")]
        public int? MotivoTransferencia { get; set; }

        /// <summary>
        /// A 100-character string with no internal format checked. Any list or separator convention
        /// inside it is not enforced by this class.
        /// </summary>
        [Column("TIPO_TRAN_AUTO_OBRIGATORIA")]
        [MaxLength(100)]
        public string TipoTranAutoObrigatoria { get; set; }

        [Column("BLOQUEAR_DTA_DOCUMENTO")]
        public char? BloquearDtaDocumento { get; set; }

        [Column("USA_INTEGRACAO_AVONALE")]
        public char? UsaIntegracaoAvonale { get; set; }

        [Column("URL_AVONALE")]
        [MaxLength(200)]
        public string UrlAvonale { get; set; }

        [Column("URL_WS_AVONALE")]
        [MaxLength(200)]
        public string UrlWsAvonale { get; set; }

        [Column("BLOQ_VENDADIRETA_SEM_BOLETO")]
        public char? BloqVendadiretaSemBoleto { get; set; }

        [Column("AGENDA_AUTO_NOVO_USADO")]
        public char? AgendaAutoNovoUsado { get; set; }

        [Column("COD_FINANCEIRA_BANCOVW")]
        public int? CodFinanceiraBancovw { get; set; }

        [Column("COD_REGIONAL_BANCOVW")]
        public int? CodRegionalBancovw { get; set; }

        [Column("AGENDA_AUTO_VENDA_DIRETA")]
        public char? AgendaAutoVendaDireta { get; set; }

        [Column("AGENDA_AUTO_FROTISTA")]
        public char? AgendaAutoFrotista { get; set; }

        [Column("AGENDA_AUTO_NORMAL")]
        public char? AgendaAutoNormal { get; set; }

        [Column("OBRIGA_OBSERVACAO_PORTARIA")]
        public char? ObrigaObservacaoPortaria { get; set; }

        [Column("AVONALE_FIN_INT_OBRIGATORIO")]
        public char? AvonaleFinIntObrigatorio { get; set; }

        [Column("AVONALE_FIN_EXT_OBRIGATORIO")]
        public char? AvonaleFinExtObrigatorio { get; set; }

        [Column("AVONALE_AVISTA_OBRIGATORIO")]
        public char? AvonaleAvistaObrigatorio { get; set; }

        [Column("CONTA_RETORNO_TAXA_CARTAO")]
        public int? ContaRetornoTaxaCartao { get; set; }

        [Column("DEVOLVER_PROPOSTA_COM_TITULOS")]
        public char? DevolverPropostaComTitulos { get; set; }

        [Column("UTILIZA_MODALIDADE")]
        public char? UtilizaModalidade { get; set; }

        [Column("OBSERVACAO_PROPOSTA2")]
        public int? ObservacaoProposta2 { get; set; }

        [Column("N_FINACIMENTOS_CONSC")]
        public char? NFinacimentosConsc { get; set; }

        [Column("DN_RECEBIMENTO_VEICULO")]
        public char? DnRecebimentoVeiculo { get; set; }

        [Column("BLOQ_CONDICAO_PAGAMENTO_ICMSST")]
        public char? BloqCondicaoPagamentoIcmsst { get; set; }

        [Column("AUTORIZA_TITULOS_PORTARIA")]
        public char? AutorizaTitulosPortaria { get; set; }

        [Column("PERMITE_CADASTROS")]
        public char? PermiteCadastros { get; set; }

        /// <summary>
        /// The C# name differs from the column name, so the attribute string is what binds it.
        /// Renaming the property leaves the mapping intact, but editing the string changes which
        /// column it reads.
        /// </summary>
        [Column("LISTAR_SOMENTE_CR_PORTARIA")]
        public char? ListarApenasCRPortaria { get; set; }

        [Column("USA_PRECO_REVENDA_VD")]
        public char? UsaPrecoRevendaVd { get; set; }

        [Column("SITUACAO_FABRICA_BD")]
        [MaxLength(2)]
        public string SituacaoFabricaBd { get; set; }

        [Column("PER_MINIMO_ACESSORIOS")]
        public decimal? PerMinimoAcessorios { get; set; }

        [Column("PER_MINIMO_ACESSORIOS_COMISSAO")]
        public decimal? PerMinimoAcessoriosComissao { get; set; }

        [Column("COND_PGTO_ACESSORIOS")]
        public int? CondPgtoAcessorios { get; set; }

        [Column("CONSOLIDA_CAMPOS")]
        public char? ConsolidaCampos { get; set; }

        [Column("DESCONSIDERAR_APR_VD_PORTARIA")]
        public char? DesconsiderarAprVdPortaria { get; set; }

        /// <summary>
        /// A plain int? with no [Range], so zero or negative values pass validation unchanged.
        /// </summary>
        [Column("TAMANHO_FONTE_OBS_PROPOSTA")]
        public int? TamanhoFonteObsProposta { get; set; }

        [Column("NF_VEI_USADO_ANDAMENTO")]
        public char? NfVeiUsadoAndamento { get; set; }

        [Column("OBSERVACAO_NF_RENNOTIA")]
        [MaxLength(400)]
        public string ObservacaoNfRennotia { get; set; }

        [Column("UTILIZA_PRE_RESERVA")]
        public char? UtilizaPreReserva { get; set; }

        [Column("PRAZO_UTIL_RESERVA")]
        public char? PrazoUtilReserva { get; set; }

        [Column("TEM_ICMS_DESONERADO_VU")]
        public char? TemIcmsDesoneradoVu { get; set; }

        [Column("MOTIVO_DESONERACAO")]
        public int? MotivoDesoneracao { get; set; }

        [Column("ATUALIZAR_CONDPAGTO_FIB")]
        public char? AtualizarCondpagtoFib { get; set; }

        [Column("TRANSACAO_LEASING_FORA_UF")]
        [MaxLength(3)]
        public string TransacaoLeasingForaUf { get; set; }

        /// <summary>
        /// The start and end properties of each pair are separate DateTime? values. Nothing in this
        /// class requires the start to precede the end, or requires both to be set together, so
        /// that check belongs to the caller.
        /// </summary>
        [Column("JORNADA_RES_INI")]
        public DateTime? JornadaResIni { get; set; }

        [Column("JORNADA_RES_FIM")]
        public DateTime? JornadaResFim { get; set; }

        [Column("JORNADA_RES_SAB_INI")]
        public DateTime? JornadaResSabIni { get; set; }

        [Column("JORNADA_RES_SAB_FIM")]
        public DateTime? JornadaResSabFim { get; set; }

        [Column("RESERVA_PROCESSOS")]
        public char? ReservaProcessos { get; set; }

        [Column("RESERVA_PROCESSOS_FINANCEIRO")]
        public char? ReservaProcessosFinanceiro { get; set; }

        /// <summary>
        /// The reservation-time properties from here on are nullable ints without [Range]. Null is
        /// kept distinct from 0, and neither value is rejected by validation.
        /// </summary>
        [Column("TEMPO_RESERVA_AVALIACAO")]
        public int? TempoReservaAvaliacao { get; set; }

        [Column("TEMPO_RESERVA_ENVIO_FI")]
        public int? TempoReservaEnvioFi { get; set; }

        [Column("TEMPO_RESERVA_APROVOU_FI")]
        public int? TempoReservaAprovouFi { get; set; }

        [Column("TEMPO_RESERVA_APROVADA")]
        public int? TempoReservaAprovada { get; set; }

        /// <summary>
        /// Four numbered pairs (F1 to F4) each combine an int? time with a decimal? value. Every
        /// pair is independent here, so no ordering such as ValorFinalF1 &lt; ValorFinalF2 is
        /// enforced.
        /// </summary>
        [Column("TEMPO_RESERVA_FINANCEIRO_F1")]
        public int? TempoReservaFinanceiroF1 { get; set; }

        [Column("VALOR_FINAL_F1")]
        public decimal? ValorFinalF1 { get; set; }

        [Column("TEMPO_RESERVA_FINANCEIRO_F2")]
        public int? TempoReservaFinanceiroF2 { get; set; }

        [Column("VALOR_FINAL_F2")]
        public decimal? ValorFinalF2 { get; set; }

        [Column("TEMPO_RESERVA_FINANCEIRO_F3")]
        public int? TempoReservaFinanceiroF3 { get; set; }

        [Column("VALOR_FINAL_F3")]
        public decimal? ValorFinalF3 { get; set; }

        [Column("TEMPO_RESERVA_FINANCEIRO_F4")]
        public int? TempoReservaFinanceiroF4 { get; set; }

        [Column("VALOR_FINAL_F4")]
        public decimal? ValorFinalF4 { get; set; }

        [Column("TEMPO_RESERVA_PROCESSOS")]
        public int? TempoReservaProcessos { get; set; }

        [Column("AVONALE_ALT_CONDICAO")]
        public char? AvonaleAltCondicao { get; set; }

        [Column("OBRIGAR_LOTACAO")]
        public char? ObrigarLotacao { get; set; }

        [Column("CONF_ENT_AUT_PORTARIA")]
        public char? ConfEntAutPortaria { get; set; }

        [Column("API_NEGOCIACAO_ATIVA")]
        public char? ApiNegociacaoAtiva { get; set; }

        [Column("API_NEGOCIACAO_LOG")]
        public char? ApiNegociacaoLog { get; set; }

        /// <summary>
        /// The API-related strings below are capped at 100 or 200 characters and are optional. Only
        /// their length is validated.
        /// </summary>
        [Column("API_NEGOCIACAO_SECRET_ID")]
        [MaxLength(100)]
        public string ApiNegociacaoSecretId { get; set; }

        [Column("API_NEGOCIACAO_CLIENT_ID")]
        [MaxLength(100)]
        public string ApiNegociacaoClientId { get; set; }

        [Column("API_NEGOCIACAO_PATHLOG")]
        [MaxLength(200)]
        public string ApiNegociacaoPathlog { get; set; }

        [Column("API_NEGOCIACAO_URL")]
        [MaxLength(200)]
        public string ApiNegociacaoUrl { get; set; }

        [Column("DEPARTAMENTO_VD")]
        public int? DepartamentoVd { get; set; }

        [Column("DESC_AGREGADO_UTILIZA")]
        public char? DescAgregadoUtiliza { get; set; }

        [Column("DESC_AGREGADO_CON_PAG_NOVOS")]
        public int? DescAgregadoConPagNovos { get; set; }

        [Column("DESC_AGREGADO_CON_PAG_USADOS")]
        public int? DescAgregadoConPagUsados { get; set; }

        [Column("DESC_AGREGADO_FI")]
        public int? DescAgregadoFi { get; set; }

        [Column("AVONALE_ALT_AVALIACAO")]
        public char? AvonaleAltAvaliacao { get; set; }

        /// <summary>
        /// Unlike its neighbours, this property has no [Column] attribute, so no explicit column
        /// name is attached to it. Any mapping depends on the consumer's default naming. It also
        /// has no MaxLength, so any length passes validation.
        /// </summary>
        public string Cgc { get; set; }

        /// <summary>
        /// Also declared without [Column], so it is the second property here that relies on the
        /// consumer's default naming.
        /// </summary>
        public char? SituacaoUltCalcCusto { get; set; }

        [Column("BLOQ_IMP_NOTA_TRANSF_POR_XML")]
        public char? BloqImpNotaTransfPorXML { get; set; }

        [Column("ENCERRAR_PROPOSTA_RENNOTIA")]
        public char? EncerrarPropostaRennotia { get; set; }

        [Column("MOTIVO_CAN_PRO_RENNOTIA")]
        public int? MotivoCanProRennotia { get; set; }

        [Column("DEPARTAMENTO_NOVO")]
        public int? DepartamentoNovo { get; set; }

        [Column("DEPARTAMENTO_VEI_USADO")]
        public int? DepartamentoVeiUsado { get; set; }

        /// <summary>
        /// The column name and the property name differ, and the type is string rather than the
        /// char? used by the other flags. There is no MaxLength either, so any length passes
        /// validation.
        /// </summary>
        [Column("UTILIZA_DESC_INCONDICIONAL")]
        public string DescricaoIncondicional { get; set; }

        [Column("PERMITIR_ALT_PROPOSTA_APROVFIN")]
        public char? PermitirAltPropostaAprovfin { get; set; }

        /// <summary>
        /// Typed as char? even though it shares the Dta prefix with DateTime? properties such as
        /// DtaUltCalcCusto. DtaCalculoEstoque above is typed as char in the same way. It holds a
        /// single-character code, not a date.
        /// </summary>
        [Column("DTA_INVENTARIO_VEICULO")]
        public char? DtaInventarioVeiculo { get; set; }
    }
}
