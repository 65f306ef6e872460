/*
 * Holds one record of financial parameters as a flat model with no behaviour. Each auto-property
 * maps through [Column] to an upper-case database column and carries DataAnnotations rules: Range,
 * Required or MaxLength. These rules are checked by DataAnnotations validation, and under Entity
 * Framework they also shape the schema. A new instance has 0 or '\0' in its non-nullable value
 * properties and null everywhere else. Every rule declared here therefore passes on a fresh
 * object, because Range accepts 0 and MaxLength ignores null.
 */
#nullable enable

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro
{
  /// <summary>
  /// Adds only auto-properties to FinParametroBaseModel and declares no constructor, so nothing is
  /// computed or normalised here. Values arrive only through the setters, from a query
  /// materialiser, a model binder or direct assignment.
  /// </summary>
  public class FinParametroModel : FinParametroBaseModel
  {
    /// <summary>
    /// Range(0, 999) is inclusive, so 0 and 999 pass, and -1 or 1000 fail with the three-digit
    /// message. Required adds no check of its own on an int, because a value type is never null.
    /// </summary>
    [Required, Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
    [Column("TRANS_ESTORNO_ENTRADA")]
    public int TransEstornoEntrada { get; set; }

    /// <summary>
    /// Follows the same bounds as TransEstornoEntrada but is validated on its own, so one may be
    /// 999 while the other stays 0.
    /// </summary>
    [Required, Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
    [Column("TRANS_ESTORNO_SAIDA")]
    public int TransEstornoSaida { get; set; }

    /// <summary>
    /// A boxed char is never null, so Required cannot reject it, and an unassigned property holds
    /// '\0' and passes. Under Entity Framework the non-nullable char type is what makes the column
    /// required.
    /// </summary>
    [Required]
    [Column("DEVOLUCAO_AUTOMATICA")]
    public char DevolucaoAutomatica { get; set; }

    /// <summary>
    /// Nullable, so an absent database value stays null instead of collapsing to 0. Null and 0 days
    /// are therefore distinct states for any code reading this.
    /// </summary>
    [Column("DIAS_BLOQUEIO_CREDITO")]
    public int? DiasBloqueioCredito { get; set; }

    [Column("GRUPO_VENDOR")]
    public int? GrupoVendor { get; set; }

    [Column("TRANSACAO_VENDOR")]
    public int? TransacaoVendor { get; set; }

    /// <summary>
    /// No precision attribute is given, so precision and scale come from the database provider's
    /// mapping conventions, not from this class.
    /// </summary>
    [Column("VAL_MINIMO_FATURAMENTO")]
    public decimal? ValMinimoFaturamento { get; set; }

    [Column("DIAS_VENCIMENTO_VEICULO")]
    public int? DiasVencimentoVeiculo { get; set; }

    /// <summary>
    /// One of four non-nullable char columns in this class, with DevolucaoAutomatica,
    /// TipoDiasVencimento and ConConpagcliSoNfdespesa. A saved row always carries a character in
    /// each of them, which is '\0' if it was never set.
    /// </summary>
    [Required]
    [Column("ORIGEM_CAIXABANCO")]
    public char OrigemCaixabanco { get; set; }

    [Required]
    [Column("TIPO_DIAS_VENCIMENTO")]
    public char TipoDiasVencimento { get; set; }

    [Column("VINCULAR_TITULO_PORTARIA")]
    public char? VincularTituloPortaria { get; set; }

    /// <summary>
    /// MaxLength counts characters, so "AB" passes and "ABC" fails. Null passes because MaxLength
    /// skips null, and under Entity Framework the value also sizes the column.
    /// </summary>
    [MaxLength(2)]
    [Column("DUPLICATA_PREVISAO")]
    public string? DuplicataPrevisao { get; set; }

    [Column("VLR_LIQUIDO_TITULOREC")]
    public char? VlrLiquidoTitulorec { get; set; }

    [Column("POLITICA_COMERCIALIZACAO")]
    public int? PoliticaComercializacao { get; set; }

    [Column("ORDENAR_TITULOS_NRO_DIAS")]
    public char? OrdenarTitulosNroDias { get; set; }

    /// <summary>
    /// A 150-character cap on the whole path string. An empty string passes, since only length is
    /// checked and no format or existence test is made.
    /// </summary>
    [MaxLength(150)]
    [Column("DIR_GERACAO_ARQUIVO")]
    public string? DirGeracaoArquivo { get; set; }

    [Column("COMPENSACAO_AUTOMATICA")]
    public char? CompensacaoAutomatica { get; set; }

    [Column("FORMA_CONTATO")]
    public int? FormaContato { get; set; }

    /// <summary>
    /// Typed long? rather than the int? of FormaContato, so it accepts values above 2,147,483,647.
    /// The same holds for SubTipoContato.
    /// </summary>
    [Column("TIPO_CONTATO")]
    public long? TipoContato { get; set; }

    [Column("SUB_TIPO_CONTATO")]
    public long? SubTipoContato { get; set; }

    [Column("ORIGEM_TRAFEGO")]
    public int? OrigemTrafego { get; set; }

    [Column("PERMITIR_ORIGEM_NAO_MAPEADA")]
    public char? PermitirOrigemNaoMapeada { get; set; }

    [Column("SOMAR_VENDAS_NAOREALIZADAS")]
    public char? SomarVendasNaorealizadas { get; set; }

    [Column("UTILIZAR_LIMITE_GRUPO")]
    public char? UtilizarLimiteGrupo { get; set; }

    [Column("CONS_LIMITECRED_CHEQUE")]
    public char? ConsLimitecredCheque { get; set; }

    [Column("CONS_LIMITECRED_CARTAO")]
    public char? ConsLimitecredCartao { get; set; }

    [Column("CONS_LIMITECRED_CTARECEBER")]
    public char? ConsLimitecredCtareceber { get; set; }

    [Column("USAR_DEFAULT_REVENDA_TITULO")]
    public char? UsarDefaultRevendaTitulo { get; set; }


    [Column("USUARIO_BANCO_ENCERRADO")]
    public int? UsuarioBancoEncerrado { get; set; }

    [Column("DIAS_ALT_CARTAOCREDITO")]
    public int? DiasAltCartaocredito { get; set; }

    [Column("DIAS_CARENCIA")]
    public int? DiasCarencia { get; set; }

    /// <summary>
    /// The last of the four required chars. Every other char in the class is char?, so only these
    /// four can never be stored as null.
    /// </summary>
    [Required]
    [Column("CON_CONPAGCLI_SO_NFDESPESA")]
    public char ConConpagcliSoNfdespesa { get; set; }

    [Column("TIPO_DEVOLUCAO_AUTOMATICA")]
    public char? TipoDevolucaoAutomatica { get; set; }

    /// <summary>
    /// A 100-character cap. Any structure inside the string is not checked here.
    /// </summary>
    [MaxLength(100)]
    [Column("USU_ALERTA_DEVOLUCAO")]
    public string? UsuAlertaDevolucao { get; set; }

    [Column("DESCONTAR_TAXA_ADMIN_PAGTO")]
    public char? DescontarTaxaAdminPagto { get; set; }

    [Column("ORIGENS_POR_REVENDA_INTEGRACAO")]
    public char? OrigensPorRevendaIntegracao { get; set; }

    [Column("USA_AD_OUTRASREVENDAS")]
    public char? UsaAdOutrasrevendas { get; set; }

    [Column("TITULO_PECA_SERVICO_SEPARADO")]
    public char? TituloPecaServicoSeparado { get; set; }

    [Column("PEDE_NSU_CARTAO")]
    public char? PedeNsuCartao { get; set; }

    [Column("LIMITE_CREDITO_MENSAL")]
    public char? LimiteCreditoMensal { get; set; }

    /// <summary>
    /// Pairs with TransacaoPagComp in the same shape as GrupoVendor and TransacaoVendor. The two
    /// are independently nullable, so either can be set without the other.
    /// </summary>
    [Column("GRUPO_PAG_COMP")]
    public int? GrupoPagComp { get; set; }

    [Column("TRANSACAO_PAG_COMP")]
    public int? TransacaoPagComp { get; set; }

    [Column("SOMAR_VENDAS_OFICINA")]
    public char? SomarVendasOficina { get; set; }

    [Column("SOMAR_VENDAS_BALCAO")]
    public char? SomarVendasBalcao { get; set; }

    [Column("SOMAR_VENDAS_ORCAMENTOS")]
    public char? SomarVendasOrcamentos { get; set; }

    [Column("SOMAR_TODO_ATENDIMENTO")]
    public char? SomarTodoAtendimento { get; set; }

    [Column("OBRIGAR_SEL_TITULOS_CHEQUE")]
    public char? ObrigarSelTitulosCheque { get; set; }

    [Column("CARENCIA_POSVENDA")]
    public int? CarenciaPosvenda { get; set; }

    [Column("INDICE_POSVENDA")]
    public int? IndicePosvenda { get; set; }

    [Column("BLOQUEAR_REVBANCO_DEVOLCHEQUE")]
    public char? BloquearRevbancoDevolcheque { get; set; }

    [Column("OBSERVACAO_PADRAO_ORCAMENTO")]
    public int? ObservacaoPadraoOrcamento { get; set; }

    [Column("IMP_VAL_ACESSORIOS_CP")]
    public char? ImpValAcessoriosCp { get; set; }

    [Column("VALIDADE_ORDEM_COMPRA")]
    public int? ValidadeOrdemCompra { get; set; }

    [Column("DIAS_VENCTO_VEICULO_GARANTIA")]
    public int? DiasVenctoVeiculoGarantia { get; set; }

    [Column("GERA_ADIANTAMENTO_FORN_VD")]
    public char? GeraAdiantamentoFornVd { get; set; }

    [Column("TITULO_UNICO_OS_GARANTIA")]
    public char? TituloUnicoOsGarantia { get; set; }

    [Column("INT_CONTABIL_DEV")]
    public char? IntContabilDev { get; set; }

    [Column("BANCO")]
    public int? Banco { get; set; }

    [Column("DIAS_DATA_CONTABIL")]
    public int? DiasDataContabil { get; set; }

    /// <summary>
    /// A 300-character cap on the full value. No e-mail format check is applied, only length.
    /// </summary>
    [MaxLength(300)]
    [Column("USUARIO_EMAIL_SERASA")]
    public string? UsuarioEmailSerasa { get; set; }

    /// <summary>
    /// A 1000-character cap on the whole string. Whatever the string packs inside it is stored and
    /// validated as one value.
    /// </summary>
    [MaxLength(1000)]
    [Column("DESTINATARIOS_EMAIL_SERASA")]
    public string? DestinatariosEmailSerasa { get; set; }

    [Column("BLOQUEIA_REFC_BRANCO")]
    public char? BloqueiaRefcBranco { get; set; }

    [Column("BLOQ_SALDOCX_NEGATIVO")]
    public char? BloqSaldocxNegativo { get; set; }

    [Column("BLOQ_TITULO_SEFAZ")]
    public char? BloqTituloSefaz { get; set; }

    [Column("NAOGERAR_TITPAGAR_MENOR_DTPROC")]
    public char? NaogerarTitpagarMenorDtproc { get; set; }

    [Column("ADIANTAMENTO_UNICO")]
    public char? AdiantamentoUnico { get; set; }

    [Column("BLOQ_ADIANTAMENTO_COMPRO")]
    public char? BloqAdiantamentoCompro { get; set; }

    [Column("INDICE")]
    public int? Indice { get; set; }

    [Column("TIPO_INDICE")]
    public char? TipoIndice { get; set; }

    [Column("VALIDA_CODIGOBARRA")]
    public char? ValidaCodigobarra { get; set; }

    [MaxLength(100)]
    [Column("EMAIL_TITULOS_ASSUNTO")]
    public string? EmailTitulosAssunto { get; set; }

    [Column("EMAIL_TITULOS_CONTEUDO")]
    public char? EmailTitulosConteudo { get; set; }

    [Column("OBRIGAR_SELTITULOS_PAGPORCONTA")]
    public char? ObrigarSeltitulosPagporconta { get; set; }

    [Column("LIQ_AUTOMATICA_USADOS")]
    public char? LiqAutomaticaUsados { get; set; }

    [Column("USA_ADIANTAMENTO_IGUAL_PAG")]
    public char? UsaAdiantamentoIgualPag { get; set; }

    [Column("ORIGEM_CP")]
    public int? OrigemCp { get; set; }

    [Column("ORIGEM_AD")]
    public int? OrigemAd { get; set; }

    [Column("VLR_LIQ_CONTRIRETIDAS")]
    public char? VlrLiqContriretidas { get; set; }

    /// <summary>
    /// A two-character cap, as for DuplicataPrevisao. A three-character value fails validation.
    /// </summary>
    [MaxLength(2)]
    [Column("TIPO_LANCAMENTO_REMESSA_PADRAO")]
    public string? TipoLancamentoRemessaPadrao { get; set; }
    
    [Column("RATEIO_IMPOSTOS_ORIGEM")]
    public char? RateioImpostosOrigem { get; set; }

    /// <summary>
    /// The first of seven DIR_PASTA_ columns that share a 200-character cap. Each one is checked on
    /// its own, so setting one never requires the others.
    /// </summary>
    [MaxLength(200)]
    [Column("DIR_PASTA_ADIANTAMENTO")]
    public string? DirPastaAdiantamento { get; set; }

    [MaxLength(200)]
    [Column("DIR_PASTA_CARTAOCREDITO")]
    public string? DirPastaCartaocredito { get; set; }

    [MaxLength(200)]
    [Column("DIR_PASTA_CHEQUES")]
    public string? DirPastaCheques { get; set; }

    [MaxLength(200)]
    [Column("DIR_PASTA_CONTASPAGAR")]
    public string? DirPastaContaspagar { get; set; }

    [MaxLength(200)]
    [Column("DIR_PASTA_CONTASRECEBER")]
    public string? DirPastaContasreceber { get; set; }

    [MaxLength(200)]
    [Column("DIR_PASTA_LANCBANCO")]
    public string? DirPastaLancbanco { get; set; }

    [MaxLength(200)]
    [Column("DIR_PASTA_LANCCAIXA")]
    public string? DirPastaLanccaixa { get; set; }

    [Column("USA_NATUREZA_ORIGEM")]
    public char? UsaNaturezaOrigem { get; set; }

    [Column("TIPO_ARMAZENAMENTO")]
    public char? TipoArmazenamento { get; set; }

    [Column("DESCONTAR_TAXA_ADMIN_PAGTO_TR")]
    public char? DescontarTaxaAdminPagtoTr { get; set; }

    [Column("OBRG_CGCCPF_ADIANTAMETO")]
    public char? ObrgCgccpfAdiantameto { get; set; }

    [MaxLength(200)]
    [Column("SERVICO_HUB_BANCARIO")]
    public string? ServicoHubBancario { get; set; }

    [Column("UTILIZA_INTEGRA_CONCILIADORA")]
    public char? UtilizaIntegraConciliadora { get; set; }

    [MaxLength(10)]
    [Column("CONCILIADORA_SENHA")]
    public string? ConciliadoraSenha { get; set; }

    /// <summary>
    /// Typed long?, so the stored id may exceed the int range. Null means the column holds no
    /// value.
    /// </summary>
    [Column("CONCILIADORA_ID")]
    public long? ConciliadoraId { get; set; }

    [Column("DESCONTA_ISS_1A_PARCELA")]
    public char? DescontaIss1aParcela { get; set; }

    [Column("GERA_AD_ALTERACAO")]
    public char? GeraAdAlteracao { get; set; }

    /// <summary>
    /// MaxLength with no argument sets no finite limit. Validation accepts an array of any size,
    /// and Entity Framework maps it to the provider's largest binary column type. Null stores no
    /// bytes.
    /// </summary>
    [MaxLength]
    [Column("LOGO_RECIBO")]
    public byte[]? LogoRecibo { get; set; }

    [MaxLength(200)]
    [Column("DIR_GERACAO_ARQUIVO_REC")]
    public string? DirGeracaoArquivoRec { get; set; }

    [MaxLength(200)]
    [Column("WEBSERVICE_CONCILIADOR_DTEF")]
    public string? WebserviceConciliadorDtef { get; set; }

    [MaxLength(150)]
    [Column("USUARIO_CONCILIADOR_DTEF")]
    public string? UsuarioConciliadorDtef { get; set; }

    [MaxLength(30)]
    [Column("SENHA_CONCILIADOR_DTEF")]
    public string? SenhaConciliadorDtef { get; set; }

    [Column("RECUPERACAO_AUT_PIS_COFINS")]
    public char? RecuperacaoAutPisCofins { get; set; }

    [Column("MOSTRAR_NOTIF_TITULOVENC_BTD")]
    public char? MostrarNotifTitulovencBtd { get; set; }

    [Column("BLOQ_PGTO_FORN_DEVEDOR")]
    public char? BloqPgtoFornDevedor { get; set; }

    [Column("INFORMA_CAIXA_BANCO_BAIXA_ADTO")]
    public char? InformaCaixaBancoBaixaAdto { get; set; }

    [Column("DIAS_BLOQUEIO_CREDITO_BALCAO")]
    public char? DiasBloqueioCreditoBalcao { get; set; }

    [Column("DIAS_BLOQUEIO_CREDITO_OFICINA")]
    public char? DiasBloqueioCreditoOficina { get; set; }

    [Column("UTILIZA_REDE_EEFI")]
    public char? UtilizaRedeEefi { get; set; }

    [Column("BLOQ_ESTORNO_DATA_PG")]
    public char? BloqEstornoDataPg { get; set; }

    [Column("CALCGERA_TIT_ICMSST_NAO_DESTAC")]
    public char? CalcgeraTitIcmsstNaoDestac { get; set; }

    /// <summary>
    /// Starts four int? columns whose names differ by DF and ND. They are nullable independently of
    /// each other and of CalcgeraTitIcmsstNaoDestac above.
    /// </summary>
    [Column("COND_PAGTO_ICMSST_DF_GNRE")]
    public int? CondPagtoIcmsstDfGnre { get; set; }

    [Column("ORIGEM_ICMSST_DF_GNRE")]
    public int? OrigemIcmsstDfGnre { get; set; }

    [Column("COND_PAGTO_ICMSST_ND_GNRE")]
    public int? CondPagtoIcmsstNdGnre { get; set; }

    [Column("ORIGEM_PAGTO_ICMSST_ND_GNRE")]
    public int? OrigemPagtoIcmsstNdGnre { get; set; }

    [Column("FREQUENCIA_AGENDA")]
    public int? FrequenciaAgenda { get; set; }

    [Column("GERA_TITULO_BANCO_ALT_CAIXA")]
    public char? GeraTituloBancoAltCaixa { get; set; }

    [Column("USA_PLANO_CONTRATO")]
    public char? UsaPlanoContrato { get; set; }

    [Column("BLOCK_AD_NEGATIVO")]
    public char? BlockAdNegativo { get; set; }

    /// <summary>
    /// Starts a five-column DIFAL group: the flag, then ORIGEM, BANCO, TRANSACAO and GRUPO. Nothing
    /// in this model ties them together, so validation never demands the numbers when the flag is
    /// set.
    /// </summary>
    [Column("GERA_TITULO_PAGAR_DIFAL")]
    public char? GeraTituloPagarDifal { get; set; }

    [Column("ORIGEM_DIFAL")]
    public int? OrigemDifal { get; set; }

    [Column("BANCO_DIFAL")]
    public int? BancoDifal { get; set; }

    [Column("TRANSACAO_DIFAL")]
    public int? TransacaoDifal { get; set; }

    [Column("GRUPO_DIFAL")]
    public int? GrupoDifal { get; set; }

    [Column("EXIGE_AUT_PG_TITULOS")]
    public char? ExigeAutPgTitulos { get; set; }

    [Column("GERA_LCTO_TRANSF_CXBC")]
    public char? GeraLctoTransfCxbc { get; set; }

    /// <summary>
    /// A six-character cap on a text value. It is compared as a string, so "10" sorts before "9".
    /// </summary>
    [MaxLength(6)]
    [Column("GNRE_VERSAO")]
    public string? GnreVersao { get; set; }

    /// <summary>
    /// A plain int? with no Range, so any integer or null passes validation.
    /// </summary>
    [Column("GNRE_AMBIENTE")]
    public int? GnreAmbiente { get; set; }

    [Column("GNRE_GERACAO_AUTOMATICA")]
    public char? GnreGeracaoAutomatica { get; set; }

    [Column("GNRE_GERACAO_TITULO_PAGAR")]
    public char? GnreGeracaoTituloPagar { get; set; }

    [Column("GNRE_DIAS_VENCIMENTO")]
    public int? GnreDiasVencimento { get; set; }

    [MaxLength(300)]
    [Column("GNRE_DIRETORIO")]
    public string? GnreDiretorio { get; set; }

    /// <summary>
    /// The first of six 400-character columns, three with HOMO and three with PROD, sharing the
    /// suffixes CONFIG_UF, LOTE_RECEPCAO and RESULTADO_LOTE. Because the caps are equal, a value
    /// fitting one group fits its counterpart.
    /// </summary>
    [MaxLength(400)]
    [Column("GNRE_WS_HOMO_CONFIG_UF")]
    public string? GnreWsHomoConfigUf { get; set; }

    [MaxLength(400)]
    [Column("GNRE_WS_HOMO_LOTE_RECEPCAO")]
    public string? GnreWsHomoLoteRecepcao { get; set; }

    [MaxLength(400)]
    [Column("GNRE_WS_HOMO_RESULTADO_LOTE")]
    public string? GnreWsHomoResultadoLote { get; set; }

    [MaxLength(400)]
    [Column("GNRE_WS_PROD_CONFIG_UF")]
    public string? GnreWsProdConfigUf { get; set; }

    [MaxLength(400)]
    [Column("GNRE_WS_PROD_LOTE_RECEPCAO")]
    public string? GnreWsProdLoteRecepcao { get; set; }

    [MaxLength(400)]
    [Column("GNRE_WS_PROD_RESULTADO_LOTE")]
    public string? GnreWsProdResultadoLote { get; set; }

    /// <summary>
    /// Opens an FCP group built exactly like the DIFAL group: a char? flag followed by four int?
    /// columns, each nullable on its own.
    /// </summary>
    [Column("GERA_TITULO_PAGAR_FCP")]
    public char? GeraTituloPagarFcp { get; set; }

    [Column("ORIGEM_FCP")]
    public int? OrigemFcp { get; set; }

    [Column("BANCO_FCP")]
    public int? BancoFcp { get; set; }

    [Column("TRANSACAO_FCP")]
    public int? TransacaoFcp { get; set; }

    [Column("GRUPO_FCP")]
    public int? GrupoFcp { get; set; }

    [Column("CONCILIA_BANCO")]
    public char? ConciliaBanco { get; set; }

    [Column("COAF_AMBIENTE")]
    public int? CoafAmbiente { get; set; }

    [Column("COAF_UTILIZA_INTEGRACAO")]
    public char? CoafUtilizaIntegracao { get; set; }

    /// <summary>
    /// Stored as a number, so any leading zeros in the original digits are not kept. For example,
    /// 01234 would come back as 1234.
    /// </summary>
    [Column("COAF_CNPJ_CPF_COMUNIC")]
    public long? CoafCnpjCpfComunic { get; set; }

    /// <summary>
    /// Null and 0 differ here. Null means the column holds no value, while 0 is a stored amount.
    /// </summary>
    [Column("COAF_VALOR_MINIMO")]
    public decimal? CoafValorMinimo { get; set; }

    /// <summary>
    /// The first of two 300-character paths, followed by two 400-character columns for HOMOLOGACAO
    /// and PRODUCAO.
    /// </summary>
    [MaxLength(300)]
    [Column("COAF_DIRETORIO")]
    public string? CoafDiretorio { get; set; }

    [MaxLength(300)]
    [Column("COAF_CERTIFICADO_ECPF")]
    public string? CoafCertificadoEcpf { get; set; }

    [MaxLength(400)]
    [Column("COAF_WS_HOMOLOGACAO")]
    public string? CoafWsHomologacao { get; set; }

    [MaxLength(400)]
    [Column("COAF_WS_PRODUCAO")]
    public string? CoafWsProducao { get; set; }

    [Column("COAF_OBRIG_INF_SOCIOS")]
    public char? CoafObrigInfSocios { get; set; }

    /// <summary>
    /// A 40-character cap. Only length is validated.
    /// </summary>
    [MaxLength(40)]
    [Column("COBRANCA_NAO_MOVIMENTA")]
    public string? CobrancaNaoMovimenta { get; set; }

    [Column("CONS_AD_RECEB_COMPRA_PRAZO")]
    public char? ConsAdRecebCompraPrazo { get; set; }

    [Column("BLOQ_FECHCAIXA_SEFAZ")]
    public char? BloqFechcaixaSefaz { get; set; }

    [MaxLength(50)]
    [Column("COAF_SENHA_CERTIF_ECPF")]
    public string? CoafSenhaCertifEcpf { get; set; }

    /// <summary>
    /// The first of the COAF_DEFAULT_ columns, which mix int?, char?, decimal? and 100-character
    /// strings. All of them are optional, so a row may leave any of them null.
    /// </summary>
    [Column("COAF_DEFAULT_MESES_SELECAO")]
    public int? CoafDefaultMesesSelecao { get; set; }

    [Column("COAF_DEFAULT_TIPO_EMISSAO")]
    public char? CoafDefaultTipoEmissao { get; set; }

    [Column("COAF_DEFAULT_TIPO_LANCAMENTO")]
    public char? CoafDefaultTipoLancamento { get; set; }

    [MaxLength(100)]
    [Column("COAF_DEFAULT_EMPRESA_REVENDA")]
    public string? CoafDefaultEmpresaRevenda { get; set; }

    /// <summary>
    /// Pairs with COAF_DEFAULT_VLR_MINIMO_TOTAL. Neither is compared with the other or with
    /// CoafValorMinimo anywhere in this class.
    /// </summary>
    [Column("COAF_DEFAULT_VLR_MINIMO_LISTA")]
    public decimal? CoafDefaultVlrMinimoLista { get; set; }

    [Column("COAF_DEFAULT_VLR_MINIMO_TOTAL")]
    public decimal? CoafDefaultVlrMinimoTotal { get; set; }

    [MaxLength(100)]
    [Column("COAF_DEFAULT_ORIGEM")]
    public string? CoafDefaultOrigem { get; set; }

    [Column("COAF_DEFAULT_MEI")]
    public char? CoafDefaultMei { get; set; }

    [Column("COAF_DEFAULT_ME")]
    public char? CoafDefaultMe { get; set; }

    [Column("COAF_DEFAULT_EIRELI")]
    public char? CoafDefaultEireli { get; set; }

    [Column("COAF_DEFAULT_PEP")]
    public char? CoafDefaultPep { get; set; }

    [Column("COAF_DEFAULT_PESSOA_OBRIGADA")]
    public char? CoafDefaultPessoaObrigada { get; set; }

    /// <summary>
    /// An int? set among the char? COAF_DEFAULT_ columns around it, so it holds a number rather
    /// than a single character.
    /// </summary>
    [Column("COAF_DEFAULT_SERVIDOR_PUBLICO")]
    public int? CoafDefaultServidorPublico { get; set; }

    /// <summary>
    /// Opens an ICMS_ANTEC group with the same flag, origem, banco, transacao and grupo layout as
    /// the DIFAL and FCP groups.
    /// </summary>
    [Column("GERA_TITULO_PAGAR_ICMS_ANTEC")]
    public char? GeraTituloPagarIcmsAntec { get; set; }

    [Column("ORIGEM_ICMS_ANTEC")]
    public int? OrigemIcmsAntec { get; set; }

    [Column("BANCO_ICMS_ANTEC")]
    public int? BancoIcmsAntec { get; set; }

    [Column("TRANSACAO_ICMS_ANTEC")]
    public int? TransacaoIcmsAntec { get; set; }

    /// <summary>
    /// Closes the ICMS_ANTEC group. As in the other two groups, the five members are independently
    /// nullable and unvalidated against one another.
    /// </summary>
    [Column("GRUPO_ICMS_ANTEC")]
    public int? GrupoIcmsAntec { get; set; }
  }
}
