/*
 * Maps one financial record as a flat set of auto-properties, each tied by a Column attribute to a
 * database column of the same upper-case name, so a mapper that honors
 * System.ComponentModel.DataAnnotations.Schema can read and write it with no mapping code of its
 * own. The class has no methods or logic, and data moves in and out only through its getters and
 * setters. The DataAnnotations attributes also drive validation: Required marks the few mandatory
 * columns, and MaxLength caps string lengths when Validator.TryValidateObject runs. Nullable value
 * types mark the columns that may be empty, so a database null comes back as null rather than as
 * zero.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro.Compartilhado
{
    /// <summary>
    /// Adds its column properties to those inherited from FinTituloIdentificadorModel, and none of
    /// them uses new or override. Every property carries an explicit Column name, so a C# property
    /// can be renamed without touching the database column, as long as the attribute string stays
    /// the same.
    /// </summary>
    public class FinTituloModel : FinTituloIdentificadorModel
    {
        /// <summary>
        /// Required can never fail on a char, because a char cannot be null. A new instance holds
        /// '\0' and passes validation, so the caller has to assign a real value before saving. The
        /// same holds for PagarReceber, Autorizacao and ExcluiTituloNaDevolucao.
        /// </summary>
        [Column("TIPO_COBRANCA")]
        [Required]
        public char TipoCobranca { get; set; }

        /// <summary>
        /// Like the other int? and long? properties, this reads back as null when the column is
        /// empty, and arithmetic on it lifts to null. For example, Indice + 1 is null when Indice
        /// is null, so use Indice ?? 0 where a plain number is needed.
        /// </summary>
        [Column("INDICE")]
        public int? Indice { get; set; }

        [Column("NFDESPESA")]
        public int? Nfdespesa { get; set; }

        [Column("CAIXA")]
        public int? Caixa { get; set; }

        [Column("DEPARTAMENTO")]
        public int? Departamento { get; set; }

        [Column("BANCO")]
        public int? Banco { get; set; }

        [Column("USUARIO")]
        public int? Usuario { get; set; }

        /// <summary>
        /// Typed long? where most integer columns are int?, as are Refcruzada, OperacaoCancel and
        /// OperacaoTransf. Assigning one to an int needs an explicit cast, and a value above
        /// 2147483647 wraps silently in an unchecked context or throws in a checked one.
        /// </summary>
        [Column("OPERACAO")]
        public long? Operacao { get; set; }

        [Column("GRUPO")]
        public int? Grupo { get; set; }

        [Column("CODIGO_CONTABIL")]
        public int? CodigoContabil { get; set; }

        [Column("TRANSACAO")]
        public int? Transacao { get; set; }

        [Column("ORIGEM")]
        public int? Origem { get; set; }

        /// <summary>
        /// A new instance holds DateTime.MinValue here and in DtaVencimento and DtaContabil. That
        /// value is not null, so it passes Required, and validation alone does not show that the
        /// date was ever set.
        /// </summary>
        [Column("DTA_EMISSAO")]
        [Required]
        public DateTime DtaEmissao { get; set; }

        [Column("DTA_VENCIMENTO")]
        [Required]
        public DateTime DtaVencimento { get; set; }

        [Column("DTA_CONTABIL")]
        [Required]
        public DateTime DtaContabil { get; set; }

        /// <summary>
        /// Nullable, unlike the three Required dates above, so null is a valid stored state and
        /// reads back as null rather than as DateTime.MinValue.
        /// </summary>
        [Column("DTA_CANCELAMENTO")]
        public DateTime? DtaCancelamento { get; set; }

        /// <summary>
        /// MaxLength counts characters, so a 4001-character value fails validation while 4000
        /// passes. Null also passes, because MaxLengthAttribute treats null as valid.
        /// </summary>
        [MaxLength(4000)]
        [Column("HISTORICO")]
        public string Historico { get; set; }

        /// <summary>
        /// Decimal keeps base-10 amounts exact, so 0.1m + 0.2m equals 0.3m. Required cannot fail on
        /// this value type either, and an unset amount reads as 0.
        /// </summary>
        [Column("VAL_TITULO")]
        [Required]
        public decimal ValTitulo { get; set; }

        [Column("PAGAR_RECEBER")]
        [Required]
        public char PagarReceber { get; set; }

        [Column("AUTORIZACAO")]
        [Required]
        public char Autorizacao { get; set; }

        /// <summary>
        /// The only string marked Required. Validation fails for null, for an empty string and, by
        /// the attribute's default, for white space alone such as two spaces. MaxLength(2) then
        /// rejects a value like "ABC".
        /// </summary>
        [MaxLength(2)]
        [Column("STATUS")]
        [Required]
        public string Status { get; set; }

        [Column("NOSSONUMERO")]
        public long? Nossonumero { get; set; }

        [Column("IMPRESSAO")]
        public char? Impressao { get; set; }

        [Column("ENVIADO")]
        public int? Enviado { get; set; }

        /// <summary>
        /// As strings, this column and FatorBarras and ValorBarras keep any leading zeros exactly
        /// as given. Their MaxLength values of 33, 4 and 10 cap the number of characters, not a
        /// numeric size.
        /// </summary>
        [MaxLength(33)]
        [Column("CODIGO_BARRAS")]
        public string CodigoBarras { get; set; }

        [MaxLength(4)]
        [Column("FATOR_BARRAS")]
        public string FatorBarras { get; set; }

        [MaxLength(10)]
        [Column("VALOR_BARRAS")]
        public string ValorBarras { get; set; }

        /// <summary>
        /// A char? holds one character or null. A comparison such as TipoBarras == 'A' is simply
        /// false when the value is null, so it does not throw.
        /// </summary>
        [Column("TIPO_BARRAS")]
        public char? TipoBarras { get; set; }

        [Column("CONTRA_APRESENTACAO")]
        public char? ContraApresentacao { get; set; }

        [Column("REVENDA_REFCRUZADA")]
        public int? RevendaRefcruzada { get; set; }

        [Column("PREVISAO")]
        public char? Previsao { get; set; }

        [Column("NUMERO_BORDERO")]
        public int? NumeroBordero { get; set; }

        [Column("NUMERO_CHEQUE")]
        public long? NumeroCheque { get; set; }

        [Column("REFCRUZADA")]
        public long? Refcruzada { get; set; }

        /// <summary>
        /// Rates of this kind are double, not decimal, so they are binary apbrirazotions. For
        /// example, 0.1 is not held exactly, so compare them with a tolerance and do not copy them
        /// into money amounts without rounding.
        /// </summary>
        [Column("PER_JUROS_DIA")]
        public double? PerJurosDia { get; set; }

        [Column("DTA_DESCONTO")]
        public DateTime? DtaDesconto { get; set; }

        /// <summary>
        /// Nullable decimal, so ValTitulo - ValDesconto is null when ValDesconto is null. With
        /// ValTitulo 100 and ValDesconto null the result is null, while ValTitulo - (ValDesconto ??
        /// 0m) gives 100.
        /// </summary>
        [Column("VAL_DESCONTO")]
        public decimal? ValDesconto { get; set; }

        [Column("VAL_IOF")]
        public decimal? ValIof { get; set; }

        [Column("VAL_ABATIMENTO")]
        public decimal? ValAbatimento { get; set; }

        [Column("QTD_DIAS_PROTESTO")]
        public int? QtdDiasProtesto { get; set; }

        [Column("DTA_MORA")]
        public DateTime? DtaMora { get; set; }

        [MaxLength(30)]
        [Column("AVALISTA")]
        public string Avalista { get; set; }

        [Column("INSTRUCAO1")]
        public int? Instrucao1 { get; set; }

        [Column("INSTRUCAO2")]
        public int? Instrucao2 { get; set; }

        [Column("VAL_JUROS_MORA")]
        public decimal? ValJurosMora { get; set; }

        [Column("VAL_PIS")]
        public decimal? ValPis { get; set; }

        [Column("VAL_COFINS")]
        public decimal? ValCofins { get; set; }

        [Column("VAL_CSLL")]
        public decimal? ValCsll { get; set; }

        [MaxLength(50)]
        [Column("NUMERO_LOTE_CARTAO")]
        public string NumeroLoteCartao { get; set; }

        [Column("BANCO_REMESSA")]
        public int? BancoRemessa { get; set; }

        [Column("DTA_TRANSMISSAO")]
        public DateTime? DtaTransmissao { get; set; }

        [Column("DTA_AGENDAMENTO")]
        public DateTime? DtaAgendamento { get; set; }

        /// <summary>
        /// A two-character string, whereas TipoCobranca, TipoBarras, TipoIndice and TipoItem are
        /// single chars and TipoMovimento and TipoConta are int?. Values therefore cannot move
        /// between these properties without an explicit conversion.
        /// </summary>
        [MaxLength(2)]
        [Column("TIPO_LANCAMENTO")]
        public string TipoLancamento { get; set; }

        [Column("BANCO_FAVORECIDO")]
        public int? BancoFavorecido { get; set; }

        [Column("AGENCIA_FAVORECIDO")]
        public int? AgenciaFavorecido { get; set; }

        [MaxLength(13)]
        [Column("CONTA_FAVORECIDO")]
        public string ContaFavorecido { get; set; }

        [MaxLength(2)]
        [Column("DIG_CONTA_FAVORECIDO")]
        public string DigContaFavorecido { get; set; }

        [Column("DTA_FECHAMENTO_VENDOR")]
        public DateTime? DtaFechamentoVendor { get; set; }

        [Column("NRO_AUTORIZACAO_VENDOR")]
        public long? NroAutorizacaoVendor { get; set; }

        [Column("TIPO_INDICE")]
        public char? TipoIndice { get; set; }

        [Column("BASE_PCC")]
        public decimal? BasePcc { get; set; }

        [Column("DTA_ULTIMA_ALTERACAO")]
        public DateTime? DtaUltimaAlteracao { get; set; }

        [Column("PROPRIETARIO_CHEQUE")]
        public int? ProprietarioCheque { get; set; }

        [MaxLength(3)]
        [Column("DV_NOSSO_NUMERO")]
        public string DvNossoNumero { get; set; }

        [Column("USUARIO_OPERACAO")]
        public int? UsuarioOperacao { get; set; }

        [Column("TAXA_COBRANCA")]
        public decimal? TaxaCobranca { get; set; }

        [MaxLength(48)]
        [Column("CODIGO_BARRA_COMP")]
        public string CodigoBarraComp { get; set; }

        /// <summary>
        /// Double like PerJurosDia, so the same caution applies. Multiplying by a decimal such as
        /// ValTitulo needs a cast, as in ValTitulo * (decimal)PerMultaAtraso.Value, and .Value
        /// throws InvalidOperationException when the property is null.
        /// </summary>
        [Column("PER_MULTA_ATRASO")]
        public double? PerMultaAtraso { get; set; }

        [MaxLength(22)]
        [Column("RG_GARANTIA")]
        public string RgGarantia { get; set; }

        [MaxLength(60)]
        [Column("BENEFICIARIO")]
        public string Beneficiario { get; set; }

        [Column("ENVIADO_SERASA")]
        public int? EnviadoSerasa { get; set; }

        [Column("FATOPERACAO")]
        public int? Fatoperacao { get; set; }

        [MaxLength(2)]
        [Column("DIG_AGENCIA_FAVORECIDO")]
        public string DigAgenciaFavorecido { get; set; }

        [MaxLength(6)]
        [Column("CODIGO_RECEITA_TRIBUTO")]
        public string CodigoReceitaTributo { get; set; }

        [Column("MES_ANO_COMPETENCIA")]
        public int? MesAnoCompetencia { get; set; }

        [Column("VAL_PREVISTO_PAGTO_INSS")]
        public decimal? ValPrevistoPagtoInss { get; set; }

        [Column("VAL_OUTRAS_ENTIDADES")]
        public decimal? ValOutrasEntidades { get; set; }

        [Column("ATUALIZACAO_MONETARIA")]
        public decimal? AtualizacaoMonetaria { get; set; }

        [Column("PERIODO_APURACAO")]
        public DateTime? PeriodoApuracao { get; set; }

        [MaxLength(17)]
        [Column("NUMERO_REFERENCIA")]
        public string NumeroReferencia { get; set; }

        [Column("VAL_RECEITA_BRUTA_ACUM")]
        public decimal? ValReceitaBrutaAcum { get; set; }

        /// <summary>
        /// A double percentage next to the decimal amount ValReceitaBrutaAcum. Casting it with
        /// (decimal) throws OverflowException for NaN or infinity, which a double can hold but a
        /// decimal cannot.
        /// </summary>
        [Column("PERC_RECEITA_BRUTA_ACUM")]
        public double? PercReceitaBrutaAcum { get; set; }

        [Column("ANO_BASE")]
        public int? AnoBase { get; set; }

        [MaxLength(11)]
        [Column("RENAVAM")]
        public string Renavam { get; set; }

        [MaxLength(2)]
        [Column("UF_PLACA")]
        public string UfPlaca { get; set; }

        [Column("CODIGO_MUNICIPIO")]
        public int? CodigoMunicipio { get; set; }

        [MaxLength(7)]
        [Column("PLACA_VEICULO")]
        public string PlacaVeiculo { get; set; }

        [Column("OPCAO_PAGAMENTO")]
        public char? OpcaoPagamento { get; set; }

        [Column("OPCAO_RETIRADA_CRVL")]
        public char? OpcaoRetiradaCrvl { get; set; }

        [Column("PARCELA_ENVIADO_SERASA")]
        public int? ParcelaEnviadoSerasa { get; set; }

        [MaxLength(16)]
        [Column("IDENT_FGTS")]
        public string IdentFgts { get; set; }

        [MaxLength(9)]
        [Column("LACRE_FGTS")]
        public string LacreFgts { get; set; }

        [MaxLength(2)]
        [Column("DIG_LACRE_FGTS")]
        public string DigLacreFgts { get; set; }

        [Column("VAL_HOLD_BACK")]
        public decimal? ValHoldBack { get; set; }

        [Column("VAL_CONTRIBUICAO")]
        public decimal? ValContribuicao { get; set; }

        [Column("VAL_BONUS")]
        public decimal? ValBonus { get; set; }

        [Column("VAL_FLOOR_PLAN")]
        public decimal? ValFloorPlan { get; set; }

        [Column("VAL_OUTRAS_DESPESAS")]
        public decimal? ValOutrasDespesas { get; set; }

        [Column("VAL_MULTA")]
        public decimal? ValMulta { get; set; }

        [Column("PERC_DARF")]
        public double? PercDarf { get; set; }

        [Column("VAL_HONORARIO")]
        public decimal? ValHonorario { get; set; }

        [MaxLength(13)]
        [Column("NUM_DIVIDA_ATIVA")]
        public string NumDividaAtiva { get; set; }

        [Column("NUM_PARCELAMENTO_AIIM_DI")]
        public long? NumParcelamentoAiimDi { get; set; }

        [MaxLength(7)]
        [Column("CAE")]
        public string Cae { get; set; }

        [MaxLength(4)]
        [Column("CODIGO_PAGAMENTO")]
        public string CodigoPagamento { get; set; }

        [Column("GRUPO_RECEITA")]
        public char? GrupoReceita { get; set; }

        [MaxLength(12)]
        [Column("CODIGO_MUNICIPIO_PG")]
        public string CodigoMunicipioPg { get; set; }

        [Column("ENVIADO_CUSTODIA")]
        public int? EnviadoCustodia { get; set; }

        [MaxLength(34)]
        [Column("CODIGO_CMC7_CHEQUE")]
        public string CodigoCmc7Cheque { get; set; }

        [Column("DIGAG_CONTA_FAVORECIDO")]
        public char? DigagContaFavorecido { get; set; }

        [Column("PROPOSTA")]
        public int? Proposta { get; set; }

        [Column("CARTEIRA")]
        public int? Carteira { get; set; }

        /// <summary>
        /// Text, unlike Instrucao1, Instrucao2 and InstrucaoEnvio, which are int?. Validation
        /// passes 595 characters and rejects 596.
        /// </summary>
        [MaxLength(595)]
        [Column("INSTRUCAO")]
        public string Instrucao { get; set; }

        [Column("ENVIADO_SERASA_PEFIN")]
        public int? EnviadoSerasaPefin { get; set; }

        [MaxLength(10)]
        [Column("IDENTIFICACAO")]
        public string Identificacao { get; set; }

        [MaxLength(40)]
        [Column("DES_PAGAMENTO")]
        public string DesPagamento { get; set; }

        [Column("CONDICAO")]
        public int? Condicao { get; set; }

        [Column("RESIDUAL")]
        public char? Residual { get; set; }

        [Column("DTA_RECEBIMENTO_CHEQUE")]
        public DateTime? DtaRecebimentoCheque { get; set; }

        [Column("USU_RECEBIMENTO_CHEQUE")]
        public int? UsuRecebimentoCheque { get; set; }

        /// <summary>
        /// The last Required char in the class, and it has the same '\0' default as TipoCobranca.
        /// It must be assigned before saving, or that character is what gets stored.
        /// </summary>
        [Column("EXCLUI_TITULO_NA_DEVOLUCAO")]
        [Required]
        public char ExcluiTituloNaDevolucao { get; set; }

        [Column("ORIGEM_FORMULA_CUSTEIO")]
        public char? OrigemFormulaCusteio { get; set; }

        [MaxLength(2)]
        [Column("UF_COMPENSACAO")]
        public string UfCompensacao { get; set; }

        [MaxLength(50)]
        [Column("PRACA_COMPENSACAO")]
        public string PracaCompensacao { get; set; }

        [Column("TIPO_MOVIMENTO")]
        public int? TipoMovimento { get; set; }

        [Column("TAXA_ADMINISTRADORA")]
        public double? TaxaAdministradora { get; set; }

        [Column("CODIGO_AVALISTA")]
        public int? CodigoAvalista { get; set; }

        [Column("NRO_DIAS")]
        public int? NroDias { get; set; }

        [Column("LOCALIZACAO")]
        public int? Localizacao { get; set; }

        [MaxLength(50)]
        [Column("NSU")]
        public string Nsu { get; set; }

        [MaxLength(60)]
        [Column("CHAVE_SAP")]
        public string ChaveSap { get; set; }

        [Column("DTHR_INTEGRACAO_SAP")]
        public DateTime? DthrIntegracaoSap { get; set; }

        [Column("CONDICAO_PAGAMENTO")]
        public int? CondicaoPagamento { get; set; }

        /// <summary>
        /// Despite the Val prefix this is a double, unlike the decimal Val columns. It cannot be
        /// added to them without a cast, and it carries binary rounding, as do TaxaAdministradora
        /// and PerJurosComprador.
        /// </summary>
        [Column("VAL_TAXA_ADMINISTRATIVA")]
        public double? ValTaxaAdministrativa { get; set; }

        [MaxLength(35)]
        [Column("NRO_PAC")]
        public string NroPac { get; set; }

        [Column("TIPO_CONTA")]
        public int? TipoConta { get; set; }

        [Column("PROCESSO")]
        public char? Processo { get; set; }

        [Column("CONTADOR_OPERACAO_CONDICAO")]
        public int? ContadorOperacaoCondicao { get; set; }

        [MaxLength(10)]
        [Column("LOTE_DI")]
        public string LoteDi { get; set; }

        [Column("TIPO_ITEM")]
        public char? TipoItem { get; set; }

        [Column("ENVIADO_EMAIL_AUTOMATICO")]
        public char? EnviadoEmailAutomatico { get; set; }

        [Column("DTA_ENVIO_EMAIL_AUTOMATICO")]
        public DateTime? DtaEnvioEmailAutomatico { get; set; }

        [Column("DTA_VENCIMENTO_REAGENDADO")]
        public DateTime? DtaVencimentoReagendado { get; set; }

        [Column("VAL_PAGTO_PARCIAL")]
        public decimal? ValPagtoParcial { get; set; }

        [Column("CATEGORIA")]
        public int? Categoria { get; set; }

        [Column("ENVIADO_SERASA_RELATO")]
        public int? EnviadoSerasaRelato { get; set; }

        [Column("ACEITE")]
        public char? Aceite { get; set; }

        [MaxLength(48)]
        [Column("LINHA_DIGITAVEL_COMP")]
        public string LinhaDigitavelComp { get; set; }

        [Column("OPERACAO_CANCEL")]
        public long? OperacaoCancel { get; set; }

        [MaxLength(9)]
        [Column("RESUMO_VENDA")]
        public string ResumoVenda { get; set; }

        [Column("REVENDA_TRANSF")]
        public int? RevendaTransf { get; set; }

        [Column("OPERACAO_TRANSF")]
        public long? OperacaoTransf { get; set; }

        [MaxLength(50)]
        [Column("NSU_REDE")]
        public string NsuRede { get; set; }

        [MaxLength(50)]
        [Column("NUMERO_AUTORIZACAO_CARTAO")]
        public string NumeroAutorizacaoCartao { get; set; }

        [Column("AUDITADO")]
        public char? Auditado { get; set; }

        [Column("USUARIO_AUDITORIA")]
        public int? UsuarioAuditoria { get; set; }

        [Column("DTA_AUDITORIA")]
        public DateTime? DtaAuditoria { get; set; }

        [MaxLength(15)]
        [Column("AUTORIZACAO_CREDITAL")]
        public string AutorizacaoCredital { get; set; }

        [Column("VAL_BASE_PISCOFINS_ST")]
        public decimal? ValBasePiscofinsSt { get; set; }

        [Column("VAL_PIS_ST")]
        public decimal? ValPisSt { get; set; }

        [Column("VAL_COFINS_ST")]
        public decimal? ValCofinsSt { get; set; }

        [Column("VAL_BASE_CSLL")]
        public decimal? ValBaseCsll { get; set; }

        [Column("CONTATO_SERVIU_BASE_PCC")]
        public long? ContatoServiuBasePcc { get; set; }

        [Column("VAL_PECAS")]
        public decimal? ValPecas { get; set; }

        [Column("VAL_SERVICOS")]
        public decimal? ValServicos { get; set; }

        [Column("LOTE_TEMP")]
        public long? LoteTemp { get; set; }

        [MaxLength(9)]
        [Column("SOLICITACAO_SERVICO")]
        public string SolicitacaoServico { get; set; }

        [Column("CLIENTE_CENTRALIZADOR")]
        public int? ClienteCentralizador { get; set; }

        [Column("PER_JUROS_COMPRADOR")]
        public double? PerJurosComprador { get; set; }

        [Column("INDICATIVO_IOF")]
        public char? IndicativoIof { get; set; }

        [Column("CAIXA_USUARIO")]
        public int? CaixaUsuario { get; set; }

        [Column("SITUACAO_FAT_FABRICA")]
        public char? SituacaoFatFabrica { get; set; }

        [Column("REVENDA_COMPROMISSO")]
        public int? RevendaCompromisso { get; set; }

        [MaxLength(20)]
        [Column("PLANO_CONTRATO")]
        public string PlanoContrato { get; set; }

        [MaxLength(100)]
        [Column("REQUEST_ID")]
        public string RequestId { get; set; }

        [MaxLength(30)]
        [Column("MERCHANT_ORDER_ID")]
        public string MerchantOrderId { get; set; }

        [Column("CONTRATO_REVISAO")]
        public long? ContratoRevisao { get; set; }

        [Column("DTA_ENVIO_ABATIMENTO")]
        public DateTime? DtaEnvioAbatimento { get; set; }

        [Column("INSTRUCAO_ENVIO")]
        public int? InstrucaoEnvio { get; set; }

        /// <summary>
        /// This starts eleven decimal? columns that run through ValGravameNg. Plain addition across
        /// them yields null as soon as one is null, so values 10m, null and 5m sum to 15m only when
        /// each term uses ?? 0m.
        /// </summary>
        [Column("VAL_PAGTO_NG")]
        public decimal? ValPagtoNg { get; set; }

        [Column("VAL_SEGURO_NG")]
        public decimal? ValSeguroNg { get; set; }

        [Column("VAL_JUROS_NG")]
        public decimal? ValJurosNg { get; set; }

        [Column("VAL_MULTA_NG")]
        public decimal? ValMultaNg { get; set; }

        [Column("VAL_TXBANCO_NG")]
        public decimal? ValTxbancoNg { get; set; }

        [Column("VAL_DESCONTO_NG")]
        public decimal? ValDescontoNg { get; set; }

        [Column("VAL_N_JUDICIAL_NG")]
        public decimal? ValNJudicialNg { get; set; }

        [Column("VAL_T_CARTORIO_NG")]
        public decimal? ValTCartorioNg { get; set; }

        [Column("VAL_SPC_NG")]
        public decimal? ValSpcNg { get; set; }

        [Column("VAL_SERASA_NG")]
        public decimal? ValSerasaNg { get; set; }

        [Column("VAL_GRAVAME_NG")]
        public decimal? ValGravameNg { get; set; }

        [MaxLength(50)]
        [Column("PAYMENT_ID")]
        public string PaymentId { get; set; }

        [MaxLength(20)]
        [Column("PAYMENT_METHOD")]
        public string PaymentMethod { get; set; }

        [MaxLength(50)]
        [Column("POS_ID")]
        public string PosId { get; set; }

        [Column("DDA")]
        public char? Dda { get; set; }

        [Column("VAL_OUTRAS_DESPESAS_TITULO")]
        public decimal? ValOutrasDespesasTitulo { get; set; }

        [MaxLength(100)]
        [Column("TRANSACTION_ID")]
        public string TransactionId { get; set; }

        /// <summary>
        /// Nullable, unlike the Required Autorizacao, so null here is a state of its own and
        /// differs from every character, including '\0'.
        /// </summary>
        [Column("AUTORIZA_PAGAMENTO")]
        public char? AutorizaPagamento { get; set; }

        [Column("DTA_AUTORIZA_PAGAMENTO")]
        public DateTime? DtaAutorizaPagamento { get; set; }

        [Column("USUARIO_AUTORIZA_PAGTO")]
        public int? UsuarioAutorizaPagto { get; set; }

        [Column("QTD_DIAS_NEGATIVACAO")]
        public int? QtdDiasNegativacao { get; set; }

        /// <summary>
        /// The Enviado columns do not share a type: this one and EnviadoEmailAutomatico are char?,
        /// while Enviado, EnviadoSerasa, ParcelaEnviadoSerasa, EnviadoCustodia, EnviadoSerasaPefin
        /// and EnviadoSerasaRelato are int?. A test like == 1 still compiles on a char? but
        /// compares the character code, so '1' equals 49, not 1.
        /// </summary>
        [Column("ENVIADO_EQUALSCORE")]
        public char? EnviadoEqualscore { get; set; }
    }
}
