/*
 * Holds one row of settings as a flat property bag, with each property tied to a database column
 * through ColumnAttribute and, in many cases, limited by data annotation rules. The class has no
 * methods and no behaviour of its own. Values flow in and out only through the auto-properties, so
 * nothing is checked when a property is assigned. The Required, Range and MaxLength rules take
 * effect only when a caller runs DataAnnotations validation over an instance. The class inherits
 * from OfiParametroBaseModel, so a full record combines the members declared here with those of
 * that base type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Only auto-properties are added here, and each property's column name comes from its own
    /// ColumnAttribute rather than from the property name. Renaming a property in C# therefore
    /// leaves the mapped column unchanged. Changing the string inside Column moves the mapping to a
    /// different column. Properties without Required accept null, or the type's default, and still
    /// pass validation.
    /// </summary>
    public class OfiParametroCompletoModel: OfiParametroBaseModel
    {
        /// <summary>
        /// Because both bounds are int literals, RangeAttribute uses its int constructor. Zero and
        /// 999 pass, while 1000 fails with the digit-count message. The lower bound of 0 also makes
        /// -1 fail with that same message. Required adds nothing for a non-nullable int, because
        /// the value can never be null.
        /// </summary>
        [Required()]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("TIPO_OS")]
        public int TipoOs { get; set; }
        /// <summary>
        /// RequiredAttribute fails only on null, or on empty or whitespace strings. A non-nullable
        /// char can never be null, so any character passes, including the default '\0' of an unset
        /// instance. No attribute limits which characters are accepted.
        /// </summary>
        [Required()]
        [Column("SERVICO_INTERNO")]
        public char ServicoInterno { get; set; }
        /// <summary>
        /// This follows the same rule as ServicoInterno: Required on a plain char never fails. An
        /// instance built without setting this property therefore still validates, holding '\0'.
        /// </summary>
        [Required()]
        [Column("HORA_EMISSAO")]
        public char HoraEmissao { get; set; }
        [Required()]
        [Column("GRAVA_NRO_ROMANEIO")]
        public char GravaNroRomaneio { get; set; }
        /// <summary>
        /// This is the first optional flag. As a char? it may be null, and since no Required is
        /// present, null passes validation. The non-nullable char properties above can never hold
        /// null.
        /// </summary>
        [Column("IMPRIME_CUPOM")]
        public char? ImprimeCupom { get; set; }
        /// <summary>
        /// The range is 0 to 99 inclusive. For example, 99 passes but 100 fails with the two-digit
        /// message. PoliticaPadraoAr below uses the same bounds.
        /// </summary>
        [Required()]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("POLITICA_PADRAO")]
        public int PoliticaPadrao { get; set; }
        /// <summary>
        /// The upper bound 99999999 still fits in int, so the int Range constructor applies. A
        /// value of 99999999 passes, and 100000000 fails with the eight-digit message.
        /// </summary>
        [Required()]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("FABRICANTE")]
        public int Fabricante { get; set; }
        /// <summary>
        /// Nullable int with no Range, so null, zero and negative numbers all pass validation. Only
        /// the column type in the database constrains the stored value.
        /// </summary>
        [Column("FAB_DEBITO_REVISAO_LORNEREN")]
        public int? FabDebitoRevisaoLorneren { get; set; }
        [Column("FAB_GARANTIA")]
        public int? FabGarantia { get; set; }
        [Column("CLIENTE_OS_INTERNA")]
        public int? ClienteOsInterna { get; set; }
        /// <summary>
        /// MaxLength counts the string's characters. A 400-character value passes and a
        /// 401-character value fails, while null passes because the string is optional.
        /// </summary>
        [MaxLength(400)]
        [Column("OBS_ORCAMENTO")]
        public string? ObsOrcamento { get; set; }
        /// <summary>
        /// As a non-nullable string with no initializer, this property starts out null on a new
        /// instance, and Required rejects it until it is set. Required also rejects "" and "   ",
        /// because empty strings are disallowed by default. MaxLength(3) then limits the length:
        /// "ABC" passes and "ABCD" fails.
        /// </summary>
        [Required()]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_INT")]
        public string TipoTransacaoInt { get; set; }
        /// <summary>
        /// These are the same rules as TipoTransacaoInt. A value is required, must not be empty or
        /// only whitespace, and may hold at most three characters.
        /// </summary>
        [Required()]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_EXT")]
        public string TipoTransacaoExt { get; set; }
        /// <summary>
        /// Unlike its required neighbours, this transaction code is optional. Null passes, and only
        /// the three-character limit applies when a value is present.
        /// </summary>
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_GAR")]
        public string? TipoTransacaoGar { get; set; }
        /// <summary>
        /// The same required, three-character rule applies here and at TipoTransacaoEnvGar. A new
        /// instance fails validation on each of these until a non-blank value is assigned.
        /// </summary>
        [Required()]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_REC_GAR")]
        public string TipoTransacaoRecGar { get; set; }
        [Required()]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_ENV_GAR")]
        public string TipoTransacaoEnvGar { get; set; }
        /// <summary>
        /// No Range attribute is present, so any int passes validation, negatives included, and
        /// null is allowed.
        /// </summary>
        [Column("NRO_DIAS_ORCAMENTO")]
        public int? NroDiasOrcamento { get; set; }
        /// <summary>
        /// This opens a group of four required char flags ending in Int, Ext, Gar and Rev. Like
        /// every non-nullable char here, each one passes Required even when unset.
        /// </summary>
        [Required()]
        [Column("PERMITE_NEGOCIAR_INT")]
        public char PermiteNegociarInt { get; set; }
        [Required()]
        [Column("PERMITE_NEGOCIAR_EXT")]
        public char PermiteNegociarExt { get; set; }
        [Required()]
        [Column("PERMITE_NEGOCIAR_GAR")]
        public char PermiteNegociarGar { get; set; }
        [Required()]
        [Column("PERMITE_NEGOCIAR_REV")]
        public char PermiteNegociarRev { get; set; }
        /// <summary>
        /// The same 0 to 999 range as TipoOs applies. Negative values and values of 1000 or more
        /// fail. CondicaoNaoNegociavelRev further down is an optional int? with no range.
        /// </summary>
        [Required()]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("CONDICAO_NAO_NEGOCIAVEL")]
        public int CondicaoNaoNegociavel { get; set; }
        /// <summary>
        /// Required has no effect on this char either. Whatever character is assigned is accepted,
        /// because no list of allowed values is declared.
        /// </summary>
        [Required()]
        [Column("TIPO_IMPRESSAO_ORC")]
        public char TipoImpressaoOrc { get; set; }
        /// <summary>
        /// The range is 0 to 9999, so 9999 passes and 10000 fails. Splitting the property
        /// declaration across two lines has no effect on the attributes, which still apply to it.
        /// </summary>
        [Required()]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("FORMA_CONTATO")]
        public int FormaContato
        { get; set; }
        /// <summary>
        /// The literal 9999999999 is a long, so no int Range overload fits and the double
        /// constructor is chosen. The long value is compared as a double. Both 9999999999 and
        /// 10000000000 are exactly representable as doubles, so the first passes and the second
        /// fails.
        /// </summary>
        [Required()]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("TIPO_CONTATO")]
        public long TipoContato { get; set; }
        /// <summary>
        /// This uses the same double-based range check as TipoContato. The long 9999999999 passes
        /// and the long 10000000000 fails.
        /// </summary>
        [Required()]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("SUB_TIPO_CONTATO")]
        public long SubTipoContato { get; set; }
        [Required()]
        [Column("SEPARAR_ITENS_REVISAO")]
        public char SepararItensRevisao { get; set; }
        /// <summary>
        /// The four-digit range matches FormaContato: 0 to 9999 inclusive.
        /// </summary>
        [Required()]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ORIGEM_TRAFEGO")]
        public int OrigemTrafego { get; set; }
        /// <summary>
        /// This is a required char with no value list. Its companion percentage is PerPrecoGar just
        /// below.
        /// </summary>
        [Required()]
        [Column("BASE_PRECO_GAR")]
        public char BasePrecoGar { get; set; }
        /// <summary>
        /// A non-nullable double is never null, so Required always passes. With no Range, negative
        /// values, values above 100 and NaN are all accepted by validation.
        /// </summary>
        [Required()]
        [Column("PER_PRECO_GAR")]
        public double PerPrecoGar { get; set; }
        /// <summary>
        /// This starts a run of four required char flags: TipoAgendamento, ApontamentoMecanico,
        /// LancarItemOs and ServicoQtdZerada. As with the earlier char properties, the Required
        /// attribute here can never fail.
        /// </summary>
        [Required()]
        [Column("TIPO_AGENDAMENTO")]
        public char TipoAgendamento { get; set; }
        [Required()]
        [Column("APONTAMENTO_MECANICO")]
        public char ApontamentoMecanico { get; set; }
        [Required()]
        [Column("LANCAR_ITEM_OS")]
        public char LancarItemOs { get; set; }
        [Required()]
        [Column("SERVICO_QTD_ZERADA")]
        public char ServicoQtdZerada { get; set; }
        /// <summary>
        /// This and ImprimeCodMaodeobra are optional char? flags, so null passes validation just as
        /// any character does.
        /// </summary>
        [Column("IMPRIME_COD_PECA")]
        public char? ImprimeCodPeca { get; set; }
        [Column("IMPRIME_COD_MAODEOBRA")]
        public char? ImprimeCodMaodeobra { get; set; }
        /// <summary>
        /// Both QtdTempos and ValTempos are nullable ints with no range, so validation accepts any
        /// int or null.
        /// </summary>
        [Column("QTD_TEMPOS")]
        public int? QtdTempos { get; set; }
        [Column("VAL_TEMPOS")]
        public int? ValTempos { get; set; }
        /// <summary>
        /// Service-type codes here hold up to six characters. For example, "ABCDEF" passes and
        /// "ABCDEFG" fails, while null passes.
        /// </summary>
        [MaxLength(6)]
        [Column("TIPO_SERVICO_AR")]
        public string? TipoServicoAr { get; set; }
        /// <summary>
        /// This has the same 0 to 99 bounds as PoliticaPadrao, so 100 fails with the two-digit
        /// message.
        /// </summary>
        [Required()]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("POLITICA_PADRAO_AR")]
        public int PoliticaPadraoAr { get; set; }
        /// <summary>
        /// This is a required char among mostly optional neighbours. An unset instance holds '\0'
        /// and still validates.
        /// </summary>
        [Required()]
        [Column("NRO_AUTOMATICO_OS")]
        public char NroAutomaticoOs { get; set; }
        [Column("DESCONTO_CFE_GRUPO")]
        public char? DescontoCfeGrupo { get; set; }
        [Column("TIPO_SERVICO_UNICO")]
        public char? TipoServicoUnico { get; set; }
        /// <summary>
        /// This is an optional three-character code. It follows the same length rule as the
        /// TipoTransacao strings but is not required.
        /// </summary>
        [MaxLength(3)]
        [Column("TRANSACAO_REM_CAMPO")]
        public string? TransacaoRemCampo { get; set; }
        [Column("IMPRIME_NF_SEPARADA")]
        public char? ImprimeNfSeparada { get; set; }
        /// <summary>
        /// This is a nullable decimal with no Range. Precision and scale are not set by any
        /// attribute, so the stored precision depends on how the column is mapped.
        /// </summary>
        [Column("CUSTO_MAODEOBRA")]
        public decimal? CustoMaodeobra { get; set; }
        [Column("BLOQUEAR_REQ_PECA_GAR")]
        public char? BloquearReqPecaGar { get; set; }
        [Column("IMP_ICMS_NFGARANTIA")]
        public char? ImpIcmsNfgarantia { get; set; }
        [Column("MULTIPLO_AGENDAMENTO")]
        public char? MultiploAgendamento { get; set; }
        [Column("CATEGORIA_OS_SERVRAPIDO")]
        public int? CategoriaOsServrapido { get; set; }
        /// <summary>
        /// The limit is 40 characters: a 41-character value fails and null passes.
        /// </summary>
        [MaxLength(40)]
        [Column("DESCRICAO_NF_FRANQUIA")]
        public string? DescricaoNfFranquia { get; set; }
        [Column("AUTORIZAR_OS_GARANTIA")]
        public char? AutorizarOsGarantia { get; set; }
        /// <summary>
        /// Like the other optional int columns, this accepts null or any int, with no range check.
        /// </summary>
        [Column("USUARIO_NOTIFICACAO")]
        public int? UsuarioNotificacao { get; set; }
        [Column("APONTAR_SERVICO_QTD_ZERADA")]
        public char? ApontarServicoQtdZerada { get; set; }
        [Column("CATEGORIA_PADRAO_OS_EXT")]
        public int? CategoriaPadraoOsExt { get; set; }
        [Column("CATEGORIA_PADRAO_OS_INT")]
        public int? CategoriaPadraoOsInt { get; set; }
        [Column("CATEGORIA_PADRAO_OS_GAR")]
        public int? CategoriaPadraoOsGar { get; set; }
        [Column("CATEGORIA_PADRAO_OS_REV")]
        public int? CategoriaPadraoOsRev { get; set; }
        [Column("SERVICO_DESPESA")]
        public int? ServicoDespesa { get; set; }
        [Column("CALCULAR_FRANQUIA_DESCONTO")]
        public char? CalcularFranquiaDesconto { get; set; }
        [Column("NF_SEGURO_CLIENTE")]
        public char? NfSeguroCliente { get; set; }
        [Column("SERVICO_NF_FRANQUIA")]
        public int? ServicoNfFranquia { get; set; }
        [Column("IMP_NFPRESTSERV")]
        public char? ImpNfprestserv { get; set; }
        [Column("IMP_NFENTSERV")]
        public char? ImpNfentserv { get; set; }
        [Column("EMITIR_NFDESCLIVR_GARANTIA")]
        public char? EmitirNfdesclivrGarantia { get; set; }
        /// <summary>
        /// This is the same optional three-character rule as the other TipoTransacao codes.
        /// CondpagNfdesclgar below pairs with it as an unchecked int?.
        /// </summary>
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_NFDESCLGAR")]
        public string? TipoTransacaoNfdesclgar { get; set; }
        [Column("CONDPAG_NFDESCLGAR")]
        public int? CondpagNfdesclgar { get; set; }
        [Column("BLOQUEAR_OS_MECANICO")]
        public char? BloquearOsMecanico { get; set; }
        [Column("DIAS_VALIDADE_ATENDIMENTO")]
        public int? DiasValidadeAtendimento { get; set; }
        [Column("BLOQUEAR_TELA_ATENDIMENTO")]
        public char? BloquearTelaAtendimento { get; set; }
        [Column("BLOQUEAR_CLIENTE_SEM_CREDITO")]
        public char? BloquearClienteSemCredito { get; set; }
        /// <summary>
        /// BloquearPfSemPassagem and BloquearPjSemPassagem are int?, not char?, so they hold
        /// numbers rather than single characters, and no range limits them.
        /// </summary>
        [Column("BLOQUEAR_PF_SEM_PASSAGEM")]
        public int? BloquearPfSemPassagem { get; set; }
        [Column("BLOQUEAR_PJ_SEM_PASSAGEM")]
        public int? BloquearPjSemPassagem { get; set; }
        [Column("AUTORIZAR_ORCAMENTO")]
        public char? AutorizarOrcamento { get; set; }
        [Column("AUTORIZAR_ABRIR_OS_EXT")]
        public char? AutorizarAbrirOsExt { get; set; }
        [Column("AUTORIZAR_ABRIR_OS_INT")]
        public char? AutorizarAbrirOsInt { get; set; }
        [Column("AUTORIZAR_ABRIR_OS_GAR")]
        public char? AutorizarAbrirOsGar { get; set; }
        [Column("AUTORIZAR_ABRIR_OS_REV")]
        public char? AutorizarAbrirOsRev { get; set; }
        [Column("CONSISTE_DEPTO_DEBITO_INTERNO")]
        public char? ConsisteDeptoDebitoInterno { get; set; }
        [Column("DEVOLUCAO_PECAS_MEC_DIF")]
        public char? DevolucaoPecasMecDif { get; set; }
        [Column("CONTROLA_NFDESPESA")]
        public char? ControlaNfdespesa { get; set; }
        /// <summary>
        /// ServicoTerceiros, ServicoDeslocamento and ServicoKmRodado share a 25-character limit. A
        /// 26-character value fails validation on each.
        /// </summary>
        [MaxLength(25)]
        [Column("SERVICO_TERCEIROS")]
        public string? ServicoTerceiros { get; set; }
        [MaxLength(25)]
        [Column("SERVICO_DESLOCAMENTO")]
        public string? ServicoDeslocamento { get; set; }
        [MaxLength(25)]
        [Column("SERVICO_KM_RODADO")]
        public string? ServicoKmRodado { get; set; }
        [Column("NF_GARANTIA_SEPARADA")]
        public char? NfGarantiaSeparada { get; set; }
        [Column("TIPO_PRE_OS")]
        public int? TipoPreOs { get; set; }
        [Column("FECHAR_SERVICO_GARANTIA")]
        public char? FecharServicoGarantia { get; set; }
        [Column("INFORMAR_LOCAL_SERVICO")]
        public char? InformarLocalServico { get; set; }
        [Column("INFORMAR_PRIORIDADE_OFICINA")]
        public char? InformarPrioridadeOficina { get; set; }
        [Column("CONFIRMAR_KM")]
        public char? ConfirmarKm { get; set; }
        [Column("HORAS_TRABALHADA_DIA")]
        public int? HorasTrabalhadaDia { get; set; }
        [Column("IMP_NF_VEICULOS_OS")]
        public char? ImpNfVeiculosOs { get; set; }
        /// <summary>
        /// The paired NFEV and NFSV settings follow one pattern. The transaction codes are optional
        /// three-character strings, while the tributação, CFOP and payment-condition values are
        /// unchecked int?.
        /// </summary>
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_NFEV")]
        public string? TipoTransacaoNfev { get; set; }
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_NFSV")]
        public string? TipoTransacaoNfsv { get; set; }
        [Column("CODIGO_TRIBUTACAO_NFEV")]
        public int? CodigoTributacaoNfev { get; set; }
        [Column("CODIGO_TRIBUTACAO_NFSV")]
        public int? CodigoTributacaoNfsv { get; set; }
        [Column("CODIGO_CFOP_NFEV")]
        public int? CodigoCfopNfev { get; set; }
        [Column("CODIGO_CFOP_NFSV")]
        public int? CodigoCfopNfsv { get; set; }
        [Column("COND_PAGTO_NFEV")]
        public int? CondPagtoNfev { get; set; }
        [Column("COND_PAGTO_NFSV")]
        public int? CondPagtoNfsv { get; set; }
        [Column("CONSIDERAR_SERVICO_TORRE")]
        public char? ConsiderarServicoTorre { get; set; }
        [Column("OS_SERV_EXPRESSO")]
        public char? OsServExpresso { get; set; }
        [Column("USA_OS_ESPECIAL")]
        public char? UsaOsEspecial { get; set; }
        [Column("COD_OS_ESPECIAL")]
        public int? CodOsEspecial { get; set; }
        [Column("CATEGORIA_OS_PDI")]
        public int? CategoriaOsPdi { get; set; }
        /// <summary>
        /// With MaxLength(-1), the attribute treats the length as unlimited, so a byte array of any
        /// size passes and null passes too. LogoOsEspecialEmp, LogoRelatorioVisita and
        /// LogoOrcamento use the same setting.
        /// </summary>
        [MaxLength(-1)]
        [Column("LOGO_OS_ESPECIAL")]
        public byte[]? LogoOsEspecial { get; set; }
        [Column("INSPECAO_RECEBIMENTO")]
        public char? InspecaoRecebimento { get; set; }
        [Column("LISTA_PADRAO_RECEBIMENTO")]
        public int? ListaPadraoRecebimento { get; set; }
        [Column("LISTA_PADRAO_ENTREGA")]
        public int? ListaPadraoEntrega { get; set; }
        [MaxLength(-1)]
        [Column("LOGO_OS_ESPECIAL_EMP")]
        public byte[]? LogoOsEspecialEmp { get; set; }
        [Column("REQ_PECAS_MECANICO_IMPROD")]
        public char? ReqPecasMecanicoImprod { get; set; }
        [Column("PRAZO_GARANTIA_ABERTURA_OS")]
        public int? PrazoGarantiaAberturaOs { get; set; }
        /// <summary>
        /// This amount is stored as a double?, whereas CustoMaodeobra and ValCustoIndustrializacao
        /// use decimal?. Binary rounding can therefore differ between these fields.
        /// </summary>
        [Column("VLR_AUTORIZADO_ABERTURA_OS")]
        public double? VlrAutorizadoAberturaOs { get; set; }
        [Column("OBRIGA_CGCCPF_ABRE_OS")]
        public char? ObrigaCgccpfAbreOs { get; set; }
        [Column("CONTROLE_REVISOES")]
        public char? ControleRevisoes { get; set; }
        [Column("OBRIGAR_MECANICO_ORCAMENTO")]
        public char? ObrigarMecanicoOrcamento { get; set; }
        [Column("IMPRIMIR_DN_DADOSAD")]
        public char? ImprimirDnDadosad { get; set; }
        [Column("ENVIA_MENSAGEM_PARA")]
        public char? EnviaMensagemPara { get; set; }
        [Column("CRITICA_FECHAMENTO_OS")]
        public char? CriticaFechamentoOs { get; set; }
        [Column("OBRIGAR_DTAVENDA_FICHA")]
        public char? ObrigarDtavendaFicha { get; set; }
        [Column("INF_MOTIVO_EXCLUSAO_AGEND")]
        public char? InfMotivoExclusaoAgend { get; set; }
        /// <summary>
        /// Only the 50-character length is checked. Because no EmailAddress attribute is present, a
        /// value in any format is accepted.
        /// </summary>
        [MaxLength(50)]
        [Column("E_MAIL_ORCAMENTO")]
        public string? EMailOrcamento { get; set; }
        [Column("MARGEM_ACRESCIMO_SF")]
        public double? MargemAcrescimoSf { get; set; }
        /// <summary>
        /// This is a nullable long with no Range, so any 64-bit value or null passes.
        /// QuestFichaGerenciamento, DocOs, DocPreOs and DocContratoRevisao follow the same pattern.
        /// </summary>
        [Column("QUESTIONARIO_OBRIGATORIO")]
        public long? QuestionarioObrigatorio { get; set; }
        [Column("INF_MOTIVO_CANCEL_SOLIC")]
        public char? InfMotivoCancelSolic { get; set; }
        [Column("NAO_GERANF_PECAS_OSI")]
        public char? NaoGeranfPecasOsi { get; set; }
        [Column("BLOQUEIO_ITENS")]
        public char? BloqueioItens { get; set; }
        [Column("RETER_ISSQN_OS_EXTERNA")]
        public char? ReterIssqnOsExterna { get; set; }
        [MaxLength(-1)]
        [Column("LOGO_RELATORIO_VISITA")]
        public byte[]? LogoRelatorioVisita { get; set; }
        [Column("OS_GARANTIA_FABRICA")]
        public char? OsGarantiaFabrica { get; set; }
        /// <summary>
        /// The limit is 500 characters. TextoRodapeRelFerAloc and TextoRodapeTermoResp below allow
        /// 4000 and 1500 respectively.
        /// </summary>
        [MaxLength(500)]
        [Column("TEXTO_RODAPE_OS")]
        public string? TextoRodapeOs { get; set; }
        [Column("IMPRIME_COMPROVANTE_RET_OS")]
        public char? ImprimeComprovanteRetOs { get; set; }
        [MaxLength(6)]
        [Column("TIPO_SERVICO_OSINT")]
        public string? TipoServicoOsint { get; set; }
        [MaxLength(100)]
        [Column("DES_SOLICITACAO_OSINT")]
        public string? DesSolicitacaoOsint { get; set; }
        [Column("DEPARTAMENTO_OSINTERNA")]
        public int? DepartamentoOsinterna { get; set; }
        [Column("VENDEDOR_OSINTERNA")]
        public int? VendedorOsinterna { get; set; }
        [MaxLength(3)]
        [Column("TIPO_TRANS_OSINT")]
        public string? TipoTransOsint { get; set; }
        [Column("UTILIZA_CONTROLE_PRISMA")]
        public char? UtilizaControlePrisma { get; set; }
        [Column("BLOQUEAR_SEM_ORCAMENTO")]
        public char? BloquearSemOrcamento { get; set; }
        [Column("IMPRIMIR_PAFECF")]
        public char? ImprimirPafecf { get; set; }
        [Column("IMPRIME_VISTOS")]
        public char? ImprimeVistos { get; set; }
        /// <summary>
        /// The four DiasVencimentoOs values, ending in E, I, G and R, are separate unchecked int?
        /// columns. A negative day count passes validation.
        /// </summary>
        [Column("DIAS_VENCIMENTO_OS_E")]
        public int? DiasVencimentoOsE { get; set; }
        [Column("DIAS_VENCIMENTO_OS_I")]
        public int? DiasVencimentoOsI { get; set; }
        [Column("DIAS_VENCIMENTO_OS_G")]
        public int? DiasVencimentoOsG { get; set; }
        [Column("DIAS_VENCIMENTO_OS_R")]
        public int? DiasVencimentoOsR { get; set; }
        /// <summary>
        /// These FE-suffixed settings follow the same pattern as the NFEV and NFSV group above. The
        /// codes are three-character optional strings, and the rest are unchecked int?.
        /// </summary>
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_NFEV_FE")]
        public string? TipoTransacaoNfevFe { get; set; }
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_NFSV_FE")]
        public string? TipoTransacaoNfsvFe { get; set; }
        [Column("CODIGO_TRIBUTACAO_NFEV_FE")]
        public int? CodigoTributacaoNfevFe { get; set; }
        [Column("CODIGO_TRIBUTACAO_NFSV_FE")]
        public int? CodigoTributacaoNfsvFe { get; set; }
        [Column("CODIGO_CFOP_NFEV_FE")]
        public int? CodigoCfopNfevFe { get; set; }
        [Column("CODIGO_CFOP_NFSV_FE")]
        public int? CodigoCfopNfsvFe { get; set; }
        [Column("COND_PAGTO_NFEV_FE")]
        public int? CondPagtoNfevFe { get; set; }
        [Column("COND_PAGTO_NFSV_FE")]
        public int? CondPagtoNfsvFe { get; set; }
        /// <summary>
        /// The four AGENDA_DIAS columns are independent int? values. No attribute ties them
        /// together or orders them, so any combination passes validation.
        /// </summary>
        [Column("AGENDA_DIAS_LEMBRAR")]
        public int? AgendaDiasLembrar { get; set; }
        [Column("AGENDA_DIAS_PREAGENDA")]
        public int? AgendaDiasPreagenda { get; set; }
        [Column("AGENDA_DIAS_TOLER_PRE")]
        public int? AgendaDiasTolerPre { get; set; }
        [Column("AGENDA_DIAS_TOLER_LEM")]
        public int? AgendaDiasTolerLem { get; set; }
        /// <summary>
        /// This text column is limited to 50 characters, and null passes.
        /// </summary>
        [MaxLength(50)]
        [Column("TEXTO_ASS_CLIENTE")]
        public string? TextoAssCliente { get; set; }
        [Column("GERA_NUMERACAO_NFOS")]
        public char? GeraNumeracaoNfos { get; set; }
        [Column("IMPRIMIR_INSPECAO_RECEBIMENTO")]
        public char? ImprimirInspecaoRecebimento { get; set; }
        [Column("GERA_NF_SAIDA_VEICULOS")]
        public char? GeraNfSaidaVeiculos { get; set; }
        [Column("SEL_CONDICAOPAG_REVISAO")]
        public char? SelCondicaopagRevisao { get; set; }
        [Column("IMPRIME_NOME_CLIENTE")]
        public char? ImprimeNomeCliente { get; set; }
        [Column("CONDICAO_NAO_NEGOCIAVEL_REV")]
        public int? CondicaoNaoNegociavelRev { get; set; }
        [Column("FRANQUIA_DESCR_LIVRE")]
        public char? FranquiaDescrLivre { get; set; }
        [Column("ITEM_ESTOQUE_FRANQUIA")]
        public int? ItemEstoqueFranquia { get; set; }
        [Column("BLOQUEAR_OS_ZERADA")]
        public char? BloquearOsZerada { get; set; }
        [Column("BLOQUEAR_ORCAMENTO_S_PGTO")]
        public char? BloquearOrcamentoSPgto { get; set; }
        [Column("UTILIZA_CHECKIN")]
        public char? UtilizaCheckin { get; set; }
        [Column("USA_OS_DOCUMENTO")]
        public char? UsaOsDocumento { get; set; }
        [Column("USA_PRE_OS_DOCUMENTO")]
        public char? UsaPreOsDocumento { get; set; }
        [Column("DOC_OS")]
        public long? DocOs { get; set; }
        [Column("DOC_PRE_OS")]
        public long? DocPreOs { get; set; }
        [Column("CONSIDERAR_POLITICA_KITOS")]
        public char? ConsiderarPoliticaKitos { get; set; }
        /// <summary>
        /// This is an optional string of up to 20 characters, even though its name reads like a
        /// flag.
        /// </summary>
        [MaxLength(20)]
        [Column("IMPRIMIR_OSMODELO2")]
        public string? ImprimirOsmodelo2 { get; set; }
        [Column("BLOQ_FECHA_OS_COM_PROVIDENCIA")]
        public char? BloqFechaOsComProvidencia { get; set; }
        [Column("IMPRIME_DIRETO_PRE_OS")]
        public char? ImprimeDiretoPreOs { get; set; }
        [Column("IMPRIME_DIRETO_OS")]
        public char? ImprimeDiretoOs { get; set; }
        [Column("OBRIGAR_DTPROMETIDA_OS")]
        public char? ObrigarDtprometidaOs { get; set; }
        [MaxLength(25)]
        [Column("SERVICO_PATIO")]
        public string? ServicoPatio { get; set; }
        [Column("MECANICO_SERVICO_PATIO")]
        public int? MecanicoServicoPatio { get; set; }
        [Column("COD_ORC_ESPECIAL")]
        public int? CodOrcEspecial { get; set; }
        /// <summary>
        /// The subject is limited to 100 characters. The content property below has no MaxLength,
        /// so a body of any length passes validation.
        /// </summary>
        [MaxLength(100)]
        [Column("EMAIL_ORCAMENTO_ASSUNTO")]
        public string? EmailOrcamentoAssunto { get; set; }
        /// <summary>
        /// No length attribute is present, so strings of any length, and null, pass validation.
        /// </summary>
        [Column("EMAIL_ORCAMENTO_CONTEUDO")]
        public string? EmailOrcamentoConteudo { get; set; }
        [Column("UTILIZA_CONTROLE_CATEGORIA_OS")]
        public char? UtilizaControleCategoriaOs { get; set; }
        [Column("UTILIZA_INDUSTRIALIZACAO")]
        public char? UtilizaIndustrializacao { get; set; }
        [Column("VAL_CUSTO_INDUSTRIALIZACAO")]
        public decimal? ValCustoIndustrializacao { get; set; }
        [Column("CONDICAO_INDUSTRIALIZACAO")]
        public int? CondicaoIndustrializacao { get; set; }
        /// <summary>
        /// This opens a four-way set ending in Ext, Int, Gar and Rev, which extends the single
        /// BloquearOrcamentoSPgto above. Each is an independent optional char, so any mix of
        /// values, including some null and some set, passes validation.
        /// </summary>
        [Column("BLOQUEAR_ORCAMENTO_S_PGTO_EXT")]
        public char? BloquearOrcamentoSPgtoExt { get; set; }
        [Column("BLOQUEAR_ORCAMENTO_S_PGTO_INT")]
        public char? BloquearOrcamentoSPgtoInt { get; set; }
        [Column("BLOQUEAR_ORCAMENTO_S_PGTO_GAR")]
        public char? BloquearOrcamentoSPgtoGar { get; set; }
        [Column("BLOQUEAR_ORCAMENTO_S_PGTO_REV")]
        public char? BloquearOrcamentoSPgtoRev { get; set; }
        [Column("VERIFICA_CLIENTE_FAT_ALTERADO")]
        public char? VerificaClienteFatAlterado { get; set; }
        [Column("VAL_SERV_INTERNA_DEBITO")]
        public decimal? ValServInternaDebito { get; set; }
        /// <summary>
        /// This is optional text of up to 350 characters. DeptoInternaDebito further down uses the
        /// same 350 limit.
        /// </summary>
        [MaxLength(350)]
        [Column("TIPO_SERV_INTERNA_DEBITO")]
        public string? TipoServInternaDebito { get; set; }
        /// <summary>
        /// Up to 100 characters are allowed. The attributes do not check what separator or format
        /// the contents use.
        /// </summary>
        [MaxLength(100)]
        [Column("TRANSACOES_GERA_NF_OS_INTERNA")]
        public string? TransacoesGeraNfOsInterna { get; set; }
        [Column("AUTORIZAR_ENCERRAR_OS_EXT")]
        public char? AutorizarEncerrarOsExt { get; set; }
        [Column("AUTORIZAR_ENCERRAR_OS_INT")]
        public char? AutorizarEncerrarOsInt { get; set; }
        [Column("AUTORIZAR_ENCERRAR_OS_GAR")]
        public char? AutorizarEncerrarOsGar { get; set; }
        [Column("AUTORIZAR_ENCERRAR_OS_REV")]
        public char? AutorizarEncerrarOsRev { get; set; }
        /// <summary>
        /// This starts a run of four optional three-character transaction codes: IndPro, IndEnc,
        /// IndMon and EntInd.
        /// </summary>
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_IND_PRO")]
        public string? TipoTransacaoIndPro { get; set; }
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_IND_ENC")]
        public string? TipoTransacaoIndEnc { get; set; }
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_IND_MON")]
        public string? TipoTransacaoIndMon { get; set; }
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_ENT_IND")]
        public string? TipoTransacaoEntInd { get; set; }
        [Column("CONDICAO_ENTRADA_IND")]
        public int? CondicaoEntradaInd { get; set; }
        [Column("VIA_TRANSPORTE_ENT_IND")]
        public int? ViaTransporteEntInd { get; set; }
        /// <summary>
        /// The blank line between the attribute and the property does not break the binding.
        /// Attributes apply to the next declaration, so this property still maps to
        /// CONDICAO_IND_OUTROS.
        /// </summary>
        [Column("CONDICAO_IND_OUTROS")]

        public int? CondicaoIndOutros { get; set; }
        /// <summary>
        /// The optional model code allows up to three characters. SerieEntradaInd below allows up
        /// to five, so "12345" passes and "123456" fails.
        /// </summary>
        [MaxLength(3)]
        [Column("MODELO_NF_ENT_IND")]
        public string? ModeloNfEntInd { get; set; }
        [MaxLength(5)]
        [Column("SERIE_ENTRADA_IND")]
        public string? SerieEntradaInd { get; set; }
        [MaxLength(350)]
        [Column("DEPTO_INTERNA_DEBITO")]
        public string? DeptoInternaDebito { get; set; }
        /// <summary>
        /// This is large optional text, limited to 4000 characters.
        /// </summary>
        [MaxLength(4000)]
        [Column("TEXTO_RODAPE_REL_FER_ALOC")]
        public string? TextoRodapeRelFerAloc { get; set; }
        [Column("CONDICAO_IND_ENCOMENDA")]
        public int? CondicaoIndEncomenda { get; set; }
        [Column("UTILIZA_APROV_DEBITO_INTERNO")]
        public char? UtilizaAprovDebitoInterno { get; set; }
        [Column("MOTIVO_DTA_PROMETIDA")]
        public char? MotivoDtaPrometida { get; set; }
        [Column("APROVAR_DESCONTO_VENDA_PRAZO")]
        public char? AprovarDescontoVendaPrazo { get; set; }
        [Column("TELA_AGENDAMENTO_OFICINA")]
        public int? TelaAgendamentoOficina { get; set; }
        /// <summary>
        /// The five vehicle-invoice flags (PJ and PF, entrada and saída) are all optional char?
        /// values. None of them depends on another during validation.
        /// </summary>
        [Column("IMP_NF_VEICULOS_OS_PJ")]
        public char? ImpNfVeiculosOsPj { get; set; }
        [Column("NF_VEICULOS_OS_ENTRADA_PJ")]
        public char? NfVeiculosOsEntradaPj { get; set; }
        [Column("NF_VEICULOS_OS_SAIDA_PJ")]
        public char? NfVeiculosOsSaidaPj { get; set; }
        [Column("NF_VEICULOS_OS_ENTRADA_PF")]
        public char? NfVeiculosOsEntradaPf { get; set; }
        [Column("NF_VEICULOS_OS_SAIDA_PF")]
        public char? NfVeiculosOsSaidaPf { get; set; }
        /// <summary>
        /// The four TipoServAutAbrirOs strings allow up to 4000 characters each. Their contents are
        /// not parsed or checked beyond length.
        /// </summary>
        [MaxLength(4000)]
        [Column("TIPO_SERV_AUT_ABRIR_OS_EXT")]
        public string? TipoServAutAbrirOsExt { get; set; }
        [MaxLength(4000)]
        [Column("TIPO_SERV_AUT_ABRIR_OS_REV")]
        public string? TipoServAutAbrirOsRev { get; set; }
        [MaxLength(4000)]
        [Column("TIPO_SERV_AUT_ABRIR_OS_INT")]
        public string? TipoServAutAbrirOsInt { get; set; }
        [MaxLength(4000)]
        [Column("TIPO_SERV_AUT_ABRIR_OS_GAR")]
        public string? TipoServAutAbrirOsGar { get; set; }
        [Column("GERAR_CONTATO_NAO_COMPARECEU")]
        public char? GerarContatoNaoCompareceu { get; set; }
        [Column("BLOQ_DOMINGO_FERIADO")]
        public char? BloqDomingoFeriado { get; set; }
        [Column("CATEGORIA_OS_DEBITO_INT")]
        public int? CategoriaOsDebitoInt { get; set; }
        [Column("CONSISTE_APROVACAO_CONDPAGTO")]
        public char? ConsisteAprovacaoCondpagto { get; set; }
        /// <summary>
        /// The limit is only two characters: "AB" passes and "ABC" fails.
        /// </summary>
        [MaxLength(2)]
        [Column("MODELO_RECIBO_OS_ITERNA")]
        public string? ModeloReciboOsIterna { get; set; }
        [MaxLength(-1)]
        [Column("LOGO_ORCAMENTO")]
        public byte[]? LogoOrcamento { get; set; }
        [Column("BLOQUEAR_ALTER_TIPO_SERVICO")]
        public char? BloquearAlterTipoServico { get; set; }
        /// <summary>
        /// The four AutAbrirOsMesmoTipo flags pair by suffix with the four 4000-character
        /// TipoServAutMesmoTipo strings below. Nothing in this class enforces that pairing.
        /// </summary>
        [Column("AUT_ABRIR_OS_MESMO_TIPO_EXT")]
        public char? AutAbrirOsMesmoTipoExt { get; set; }
        [Column("AUT_ABRIR_OS_MESMO_TIPO_INT")]
        public char? AutAbrirOsMesmoTipoInt { get; set; }
        [Column("AUT_ABRIR_OS_MESMO_TIPO_GAR")]
        public char? AutAbrirOsMesmoTipoGar { get; set; }
        [Column("AUT_ABRIR_OS_MESMO_TIPO_REV")]
        public char? AutAbrirOsMesmoTipoRev { get; set; }
        [MaxLength(4000)]
        [Column("TIPO_SERV_AUT_MESMO_TIPO_EXT")]
        public string? TipoServAutMesmoTipoExt { get; set; }
        [MaxLength(4000)]
        [Column("TIPO_SERV_AUT_MESMO_TIPO_REV")]
        public string? TipoServAutMesmoTipoRev { get; set; }
        [MaxLength(4000)]
        [Column("TIPO_SERV_AUT_MESMO_TIPO_INT")]
        public string? TipoServAutMesmoTipoInt { get; set; }
        [MaxLength(4000)]
        [Column("TIPO_SERV_AUT_MESMO_TIPO_GAR")]
        public string? TipoServAutMesmoTipoGar { get; set; }
        [Column("BLOQ_ALTER_AGENDAMENTO")]
        public char? BloqAlterAgendamento { get; set; }
        [Column("OBRIGA_PREENCHER_OBSERVACAO_OS")]
        public char? ObrigaPreencherObservacaoOs { get; set; }
        [Column("ATRASO_AGENDA")]
        public int? AtrasoAgenda { get; set; }
        /// <summary>
        /// This is a required char in a region of optional ones. Like the other non-nullable chars,
        /// it passes Required even when left at '\0'.
        /// </summary>
        [Required()]
        [Column("FLUXO_OFICINA_TIPO_TELA")]
        public char FluxoOficinaTipoTela { get; set; }
        /// <summary>
        /// This and TipoTransacaoGarPecas are optional three-character codes, with null allowed.
        /// </summary>
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_EXT_PECAS")]
        public string? TipoTransacaoExtPecas { get; set; }
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_GAR_PECAS")]
        public string? TipoTransacaoGarPecas { get; set; }
        [Column("VISUALIZA_INF_AGENDAMENTO")]
        public char? VisualizaInfAgendamento { get; set; }
        [Column("TEMPO_MINIMO_AGENDA_MECANICO")]
        public int? TempoMinimoAgendaMecanico { get; set; }
        [Column("DIAS_ANTECED_PRE_OS")]
        public int? DiasAntecedPreOs { get; set; }
        [Column("GERA_ORCAMENTO_PRE_OS")]
        public char? GeraOrcamentoPreOs { get; set; }
        [Column("BLOQUEAR_CLIENTE_CAD_APROVADO")]
        public char? BloquearClienteCadAprovado { get; set; }
        /// <summary>
        /// Only the 200-character length is checked. The attributes do not require the value to be
        /// a valid or existing path.
        /// </summary>
        [MaxLength(200)]
        [Column("DIR_PASTA_DOC_VINCULADO")]
        public string? DirPastaDocVinculado { get; set; }
        [Column("AGE_OUTLOOK_PERMITE_AGE_NC")]
        public char? AgeOutlookPermiteAgeNc { get; set; }
        [Column("POLITICA_OSVEIC")]
        public int? PoliticaOsveic { get; set; }
        [Column("CATEGORIA_OSVEIC")]
        public int? CategoriaOsveic { get; set; }
        /// <summary>
        /// These settings follow the same shape as the OSINT group above: a six-character service
        /// type, a 100-character description, and unchecked int? department and seller columns.
        /// </summary>
        [MaxLength(6)]
        [Column("TIPO_SERVICO_OSVEIC")]
        public string? TipoServicoOsveic { get; set; }
        [MaxLength(100)]
        [Column("DES_SOLICITACAO_OSVEIC")]
        public string? DesSolicitacaoOsveic { get; set; }
        [Column("DEPARTAMENTO_OSVEIC")]
        public int? DepartamentoOsveic { get; set; }
        [Column("VENDEDOR_OSVEIC")]
        public int? VendedorOsveic { get; set; }
        [Column("TIPOVEIC_OSVEIC")]
        public char? TipoveicOsveic { get; set; }
        [Column("TIPOVEICN_OSVEIC")]
        public char? TipoveicnOsveic { get; set; }
        [Column("INF_MOTIVO_NAO_APROVACAO")]
        public char? InfMotivoNaoAprovacao { get; set; }
        [Column("AGENDA_TEMPO_TESTE")]
        public int? AgendaTempoTeste { get; set; }
        [Column("AGENDA_TEMPO_LAVAGEM")]
        public int? AgendaTempoLavagem { get; set; }
        /// <summary>
        /// The OSEXT group repeats that shape, ending with an optional three-character transaction
        /// code.
        /// </summary>
        [MaxLength(6)]
        [Column("TIPO_SERVICO_OSEXT")]
        public string? TipoServicoOsext { get; set; }
        [MaxLength(100)]
        [Column("DES_SOLICITACAO_OSEXT")]
        public string? DesSolicitacaoOsext { get; set; }
        [Column("DEPARTAMENTO_OSEXTERNA")]
        public int? DepartamentoOsexterna { get; set; }
        [Column("VENDEDOR_OSEXTERNA")]
        public int? VendedorOsexterna { get; set; }
        [MaxLength(3)]
        [Column("TIPO_TRANS_OSEXT")]
        public string? TipoTransOsext { get; set; }
        [Column("CHECKLIST_ABERTURA_OS")]
        public char? ChecklistAberturaOs { get; set; }
        /// <summary>
        /// A service-type list of up to 1000 characters. Only the length is validated.
        /// </summary>
        [MaxLength(1000)]
        [Column("TIPO_SERV_ABRIR_OS")]
        public string? TipoServAbrirOs { get; set; }
        [Column("MOTIVO_BLOQUEIO_TEMPO_ADIC")]
        public int? MotivoBloqueioTempoAdic { get; set; }
        [Column("TIPO_RENTABILIDADE")]
        public char? TipoRentabilidade { get; set; }
        /// <summary>
        /// This is an optional double with no range, so negative values or values above 100 pass
        /// validation.
        /// </summary>
        [Column("PER_RENTABILIDADE")]
        public double? PerRentabilidade { get; set; }
        [MaxLength(1500)]
        [Column("TEXTO_RODAPE_TERMO_RESP")]
        public string? TextoRodapeTermoResp { get; set; }
        [Column("OBRIGA_INFORMAR_DRG")]
        public char? ObrigaInformarDrg { get; set; }
        [Column("VER_SITCREDITO_ORCAMENTO_APR")]
        public char? VerSitcreditoOrcamentoApr { get; set; }
        /// <summary>
        /// The limit is 40 characters, and null passes.
        /// </summary>
        [MaxLength(40)]
        [Column("DES_SERVICOS_EXECUTAR")]
        public string? DesServicosExecutar { get; set; }
        [Column("INFORMAR_MOTIVO_CANCELAR_OS")]
        public char? InformarMotivoCancelarOs { get; set; }
        /// <summary>
        /// This is another four-way Ext, Int, Gar and Rev set, extending BloquearSemOrcamento
        /// above. Each flag is optional and independent.
        /// </summary>
        [Column("BLOQUEAR_SEM_ORCAMENTO_EXT")]
        public char? BloquearSemOrcamentoExt { get; set; }
        [Column("BLOQUEAR_SEM_ORCAMENTO_INT")]
        public char? BloquearSemOrcamentoInt { get; set; }
        [Column("BLOQUEAR_SEM_ORCAMENTO_GAR")]
        public char? BloquearSemOrcamentoGar { get; set; }
        [Column("BLOQUEAR_SEM_ORCAMENTO_REV")]
        public char? BloquearSemOrcamentoRev { get; set; }
        [MaxLength(100)]
        [Column("FORNECEDOR_ULTIMA_COMPRA")]
        public string? FornecedorUltimaCompra { get; set; }
        [Column("SERVICO_NF_RETREAD")]
        public int? ServicoNfRetread { get; set; }
        /// <summary>
        /// The RETREAD group follows the same shape as the OSINT and OSEXT groups: a six-character
        /// type, a 100-character description, and unchecked int? department and seller columns.
        /// </summary>
        [MaxLength(6)]
        [Column("TIPO_SERVICO_OSRETREAD")]
        public string? TipoServicoOsretread { get; set; }
        [MaxLength(100)]
        [Column("DES_SOLICITACAO_OSRETREAD")]
        public string? DesSolicitacaoOsretread { get; set; }
        [Column("DEPARTAMENTO_OSRETREAD")]
        public int? DepartamentoOsretread { get; set; }
        [Column("VENDEDOR_OSRETREAD")]
        public int? VendedorOsretread { get; set; }
        [Column("MOB_UTILIZA_CHECKIN_PDF")]
        public char? MobUtilizaCheckinPdf { get; set; }
        /// <summary>
        /// These four BloquearSemCred flags are independent optional chars in the same Ext, Rev,
        /// Gar and Int pattern.
        /// </summary>
        [Column("BLOQUEAR_SEM_CRED_EXT")]
        public char? BloquearSemCredExt { get; set; }
        [Column("BLOQUEAR_SEM_CRED_REV")]
        public char? BloquearSemCredRev { get; set; }
        [Column("BLOQUEAR_SEM_CRED_GAR")]
        public char? BloquearSemCredGar { get; set; }
        [Column("BLOQUEAR_SEM_CRED_INT")]
        public char? BloquearSemCredInt { get; set; }
        [Column("BLOQUEAR_OS_SEMTIPO")]
        public char? BloquearOsSemtipo { get; set; }
        [Column("VERIFICAR_CREDITO_COM_ORC")]
        public char? VerificarCreditoComOrc { get; set; }
        [Column("VERIFICAR_LIMITE_CREDITO")]
        public char? VerificarLimiteCredito { get; set; }
        [Column("VERIFICAR_LIMITE_LANCAR_ITEM")]
        public char? VerificarLimiteLancarItem { get; set; }
        [Column("REGISTRAR_VP_REMOVER_ITEM_OS")]
        public char? RegistrarVpRemoverItemOs { get; set; }
        [Column("ATUALIZAR_ITEM_PENDENTE")]
        public char? AtualizarItemPendente { get; set; }
        [Column("UTILIZA_DIVISAO_DEP_FRANQUIA")]
        public char? UtilizaDivisaoDepFranquia { get; set; }
        [Column("PAR_DEPARTAMENTO_FRANQUIA_OFI")]
        public int? ParDepartamentoFranquiaOfi { get; set; }
        [Column("PAR_DEPARTAMENTO_FRANQUIA_PEC")]
        public int? ParDepartamentoFranquiaPec { get; set; }
        [Column("MECANICO_SERVICO_TERCEIRO")]
        public int? MecanicoServicoTerceiro { get; set; }
        [Column("BLOQ_ALTERACAO_KM_OS_ABERTA")]
        public char? BloqAlteracaoKmOsAberta { get; set; }
        /// <summary>
        /// This is a required char placed among optional ones. As with every non-nullable char
        /// here, Required never rejects it.
        /// </summary>
        [Required()]
        [Column("OBRIGA_CGC_TIPOFROTA")]
        public char ObrigaCgcTipofrota { get; set; }
        [Column("CLIENTE_OSVEIC")]
        public int? ClienteOsveic { get; set; }
        [Column("CALCULAR_PCC_FRANQUIA")]
        public char? CalcularPccFranquia { get; set; }
        [Column("UTILIZA_CLIENTE_OS_NA_FRANQUIA")]
        public char? UtilizaClienteOsNaFranquia { get; set; }
        [Column("GERA_TRANSF_OSVEIC")]
        public char? GeraTransfOsveic { get; set; }
        [Column("BLOQ_EMISSAO_NFSE_SERV_ZERADO")]
        public char? BloqEmissaoNfseServZerado { get; set; }
        [Column("OBRIGA_DTA_PRIMEIRA_VENDA")]
        public char? ObrigaDtaPrimeiraVenda { get; set; }
        [Column("IMPRIMIR_OS_PSA_EM_BRANCO")]
        public char? ImprimirOsPsaEmBranco { get; set; }
        [Column("QUEST_FICHA_GERENCIAMENTO")]
        public long? QuestFichaGerenciamento { get; set; }
        [Column("VALOR_ACESSORIO_OS_INTERNA")]
        public char? ValorAcessorioOsInterna { get; set; }
        /// <summary>
        /// This is an optional double with no Range, so a negative value or one above 100 is
        /// accepted.
        /// </summary>
        [Column("PER_MULTA")]
        public double? PerMulta { get; set; }
        [Column("DOC_CONTRATO_REVISAO")]
        public long? DocContratoRevisao { get; set; }
        [Column("BLOQ_OS_SEM_TESTE")]
        public char? BloqOsSemTeste { get; set; }
        [Column("TOLERANCIA_AGENDAMENTO")]
        public int? ToleranciaAgendamento { get; set; }
        [Column("MOTIVO_CANC_SOLIC_CLIENTE")]
        public int? MotivoCancSolicCliente { get; set; }
        /// <summary>
        /// The five UsuAlertaCq strings each allow up to 200 characters. Their contents are not
        /// split or checked by any attribute.
        /// </summary>
        [MaxLength(200)]
        [Column("USU_ALERTA_CQ_CONCLUIDO")]
        public string? UsuAlertaCqConcluido { get; set; }
        [MaxLength(200)]
        [Column("USU_ALERTA_CQ_RESPONSAVEL")]
        public string? UsuAlertaCqResponsavel { get; set; }
        [MaxLength(200)]
        [Column("USU_ALERTA_CQ_ATRASADO")]
        public string? UsuAlertaCqAtrasado { get; set; }
        [MaxLength(200)]
        [Column("USU_ALERTA_CQ_NOK")]
        public string? UsuAlertaCqNok { get; set; }
        [MaxLength(200)]
        [Column("USU_ALERTA_CQ_ANDAMENTO")]
        public string? UsuAlertaCqAndamento { get; set; }
        [Column("BLOQ_OS_SEM_CQ")]
        public char? BloqOsSemCq { get; set; }
        [Column("UTILIZA_CQ")]
        public char? UtilizaCq { get; set; }
        [Column("TEMPO_ALERTA_CQ")]
        public int? TempoAlertaCq { get; set; }
        /// <summary>
        /// This string allows up to 20 characters. FichaSimplificadaComb is a char? and
        /// FichaSimplificadaCatVei is an unchecked int?.
        /// </summary>
        [MaxLength(20)]
        [Column("FICHA_SIMPLIFICADA_MODELO")]
        public string? FichaSimplificadaModelo { get; set; }
        [Column("FICHA_SIMPLIFICADA_COMB")]
        public char? FichaSimplificadaComb { get; set; }
        [Column("FICHA_SIMPLIFICADA_CAT_VEI")]
        public int? FichaSimplificadaCatVei { get; set; }
        [Column("ENCAMINHAR_CONTATO_CONSULTOR")]
        public char? EncaminharContatoConsultor { get; set; }
        /// <summary>
        /// This is another required char. An unset instance holds '\0' here and still passes
        /// validation.
        /// </summary>
        [Required()]
        [Column("NF_GAR_SEPAR_COM_SERV")]
        public char NfGarSeparComServ { get; set; }
        [Column("UTILIZA_MOT_CANC_PADRAO_PREOS")]
        public char? UtilizaMotCancPadraoPreos { get; set; }
        [Column("MOTIVO_CANC_PADRAO_PRE_OS")]
        public int? MotivoCancPadraoPreOs { get; set; }
        [MaxLength(6)]
        [Column("TIPO_SERVICO_AUTOSHOP")]
        public string? TipoServicoAutoshop { get; set; }
        [Column("USAR_DTAENTREGA_CICLODEVIDA")]
        public char? UsarDtaentregaCiclodevida { get; set; }
        [Column("AUTOSHOP_MECANICO_PADRAO")]
        public int? AutoshopMecanicoPadrao { get; set; }
        [Column("ENCERRA_TODO_TIPO_OS")]
        public char? EncerraTodoTipoOs { get; set; }
        /// <summary>
        /// The three MODELO_LAYOUT columns are optional ints with no range, so any int or null
        /// passes.
        /// </summary>
        [Column("MODELO_LAYOUT_ORCAMENTO")]
        public int? ModeloLayoutOrcamento { get; set; }
        [Column("MODELO_LAYOUT_ROMANEIO")]
        public int? ModeloLayoutRomaneio { get; set; }
        [Column("MODELO_LAYOUT_OS")]
        public int? ModeloLayoutOs { get; set; }
        [MaxLength(400)]
        [Column("OBS_ATENDIMENTO")]
        public string? ObsAtendimento { get; set; }
        /// <summary>
        /// The seven PerRentclass values, from N through D3, are independent double? columns. No
        /// attribute requires them to sum to a total or to appear in any order.
        /// </summary>
        [Column("PER_RENTCLASS_N")]
        public double? PerRentclassN { get; set; }
        [Column("PER_RENTCLASS_A")]
        public double? PerRentclassA { get; set; }
        [Column("PER_RENTCLASS_B")]
        public double? PerRentclassB { get; set; }
        [Column("PER_RENTCLASS_C")]
        public double? PerRentclassC { get; set; }
        [Column("PER_RENTCLASS_D1")]
        public double? PerRentclassD1 { get; set; }
        [Column("PER_RENTCLASS_D2")]
        public double? PerRentclassD2 { get; set; }
        [Column("PER_RENTCLASS_D3")]
        public double? PerRentclassD3 { get; set; }
        /// <summary>
        /// These two month counts are unchecked int?, so zero, negative values and null all pass.
        /// </summary>
        [Column("QTD_MESESTOQUEMAX_D1")]
        public int? QtdMesestoquemaxD1 { get; set; }
        [Column("QTD_MESESTOQUEMAX_D2")]
        public int? QtdMesestoquemaxD2 { get; set; }
        /// <summary>
        /// This optional text allows up to 2000 characters.
        /// </summary>
        [MaxLength(2000)]
        [Column("TXT_LGPD")]
        public string? TxtLgpd { get; set; }
        /// <summary>
        /// This is an optional three-character code. The client and condition values that follow
        /// are unchecked int?.
        /// </summary>
        [MaxLength(3)]
        [Column("TRANSACAO_DEVOLUCAO_TERCEIRO")]
        public string? TransacaoDevolucaoTerceiro { get; set; }
        [Column("CLIENTE_DEVOLUCAO_TERCEIRO")]
        public int? ClienteDevolucaoTerceiro { get; set; }
        [Column("CONDICAO_DEVOLUCAO_TERCEIRO")]
        public int? CondicaoDevolucaoTerceiro { get; set; }
        [Column("UTILIZA_SERVICO_TERCEIROS")]
        public char? UtilizaServicoTerceiros { get; set; }
        [Column("AUTOSHOP_MECANICO_REQUERIDO")]
        public char? AutoshopMecanicoRequerido { get; set; }
        [Column("AUTOSHOP_ORIG_TRAF_OBRIG")]
        public char? AutoshopOrigTrafObrig { get; set; }
        [Column("PERMITE_DATA_RETROATIVA_AGENDA")]
        public char? PermiteDataRetroativaAgenda { get; set; }
        [Column("LIMITE_CREDITO_FINAL_OS")]
        public char? LimiteCreditoFinalOs { get; set; }
        /// <summary>
        /// This title allows up to 255 characters. AutoshopSaudacaoWhatsapp allows 300, and
        /// AutoshopCicloVidaWhatsapp allows 500.
        /// </summary>
        [MaxLength(255)]
        [Column("AUTOSHOP_TITULO_DOC")]
        public string? AutoshopTituloDoc { get; set; }
        [MaxLength(300)]
        [Column("AUTOSHOP_SAUDACAO_WHATSAPP")]
        public string? AutoshopSaudacaoWhatsapp { get; set; }
        [Column("MARCAR_CONSUMIDORFINAL_EOS")]
        public char? MarcarConsumidorfinalEos { get; set; }
        /// <summary>
        /// These two optional six-character service types follow the same limit as
        /// TipoServicoAutoshop above.
        /// </summary>
        [MaxLength(6)]
        [Column("TIPO_SERVICO_AUTOSHOP_GAR")]
        public string? TipoServicoAutoshopGar { get; set; }
        [MaxLength(6)]
        [Column("TIPO_SERVICO_AUTOSHOP_INT")]
        public string? TipoServicoAutoshopInt { get; set; }
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_REV")]
        public string? TipoTransacaoRev { get; set; }
        [MaxLength(500)]
        [Column("AUTOSHOP_CICLO_VIDA_WHATSAPP")]
        public string? AutoshopCicloVidaWhatsapp { get; set; }
        /// <summary>
        /// The limit is 12 characters: a 13-character value fails and null passes.
        /// </summary>
        [MaxLength(12)]
        [Column("FICHA_SIMPLIFICADA_COR")]
        public string? FichaSimplificadaCor { get; set; }
        [Column("FRANQUIA_TRIBUT_PECA_SERVICO")]
        public char? FranquiaTributPecaServico { get; set; }
        [Column("BLOQUEAR_ENC_OS_SEM_DEV_FERR")]
        public char? BloquearEncOsSemDevFerr { get; set; }
        /// <summary>
        /// This optional three-character code is followed by unchecked int? condition and transport
        /// values, a three-character model and a five-character series.
        /// </summary>
        [MaxLength(3)]
        [Column("TRANSACAO_NF_DESAGREGA")]
        public string? TransacaoNfDesagrega { get; set; }
        [Column("CONDICAO_NF_DESAGREGA")]
        public int? CondicaoNfDesagrega { get; set; }
        [Column("VIA_TRANSPORTE_NF_DESAGREGA")]
        public int? ViaTransporteNfDesagrega { get; set; }
        [MaxLength(3)]
        [Column("MODELO_NF_DESAGREGA")]
        public string? ModeloNfDesagrega { get; set; }
        [MaxLength(5)]
        [Column("SERIE_NF_DESAGREGA")]
        public string? SerieNfDesagrega { get; set; }
        /// <summary>
        /// This is an unchecked int?, so a zero or negative size is not rejected by validation.
        /// </summary>
        [Column("TAMANHO_CHASSI_PESQUISA_RECALL")]
        public int? TamanhoChassiPesquisaRecall { get; set; }
        [MaxLength(3)]
        [Column("TRANSACAO_OS_AGREGA")]
        public string? TransacaoOsAgrega { get; set; }
        [Column("NAOGERA_NFEVEICOS_PJ_CONTRIB")]
        public char? NaogeraNfeveicosPjContrib { get; set; }
        [Column("BLOQ_OSGARANTIA_ITENS_SG")]
        public char? BloqOsgarantiaItensSg { get; set; }
        [Column("OBS_PADRAO")]
        public int? ObsPadrao { get; set; }
        [Column("IMP_OS_SAIDA_BRARITIA")]
        public char? ImpOsSaidaBraritia { get; set; }
        [Column("SECAO_OFICINA_FRANQUIA_PECA")]
        public int? SecaoOficinaFranquiaPeca { get; set; }
        [Column("SECAO_OFICINA_FRANQUIA_SERV")]
        public int? SecaoOficinaFranquiaServ { get; set; }
        /// <summary>
        /// This is an optional three-character transaction code. The two SecaoOficinaFranquia
        /// values above are unchecked int?.
        /// </summary>
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_FRANQUIA_SERV")]
        public string? TipoTransacaoFranquiaServ { get; set; }
        [Column("NAOGERA_NFVEICOS_INTERNA")]
        public char? NaogeraNfveicosInterna { get; set; }
        [Column("UTILIZA_GAR_RECALL")]
        public char? UtilizaGarRecall { get; set; }
        [Column("GERA_NFPECAS_CLI_BAIXAEST")]
        public char? GeraNfpecasCliBaixaest { get; set; }
        [Column("RENNOTIA_CDT")]
        public char? RennotiaCdt { get; set; }
        [Column("MOD_LAY_ORC_BALCAO")]
        public int? ModLayOrcBalcao { get; set; }
        /// <summary>
        /// This text allows up to 1000 characters.
        /// </summary>
        [MaxLength(1000)]
        [Column("PAR_OBS_ADICIONAL_OS")]
        public string? ParObsAdicionalOs { get; set; }
        [Column("OBRIGA_CLIREV_VENDEU")]
        public char? ObrigaClirevVendeu { get; set; }
        [Column("USA_CONSULTAOS_CUSTOM")]
        public char? UsaConsultaosCustom { get; set; }
        [Column("IMP_SOLICITACAO_REJEITADA")]
        public char? ImpSolicitacaoRejeitada { get; set; }
        [Column("ATEND_AUTOMATICO")]
        public char? AtendAutomatico { get; set; }
        [Column("GERA_OS_GARANTIA_SOLICITACAO")]
        public char? GeraOsGarantiaSolicitacao { get; set; }
        [Column("UTILIZA_MARKUP_SERV_TERC")]
        public char? UtilizaMarkupServTerc { get; set; }
        [Column("CONSISTE_VALOR_NF_REQ")]
        public char? ConsisteValorNfReq { get; set; }
        /// <summary>
        /// This is an optional double with no range. UtilizaMarkupServTerc above is a separate
        /// char? that no attribute links to this value.
        /// </summary>
        [Column("PER_MARKUP_SERV_TERC")]
        public double? PerMarkupServTerc { get; set; }
        [Column("UTILIZA_SERV_PADRAO")]
        public char? UtilizaServPadrao { get; set; }
        /// <summary>
        /// The four TipoServPad strings, ending in Osint, Osext, Osrev and Osgar, each allow up to
        /// six characters and may be null.
        /// </summary>
        [MaxLength(6)]
        [Column("TIPO_SERV_PAD_OSINT")]
        public string? TipoServPadOsint { get; set; }
        [MaxLength(6)]
        [Column("TIPO_SERV_PAD_OSEXT")]
        public string? TipoServPadOsext { get; set; }
        [MaxLength(6)]
        [Column("TIPO_SERV_PAD_OSREV")]
        public string? TipoServPadOsrev { get; set; }
        [MaxLength(6)]
        [Column("TIPO_SERV_PAD_OSGAR")]
        public string? TipoServPadOsgar { get; set; }
        [Column("IMP_DADOS_NFE_DEFEITUOSA")]
        public char? ImpDadosNfeDefeituosa { get; set; }
        [Column("AUTOSHOP_APROVACAO_PECA")]
        public char? AutoshopAprovacaoPeca { get; set; }
        [Column("OBRIG_TIPO_USO_VEICULO")]
        public char? ObrigTipoUsoVeiculo { get; set; }
        [Column("BLOQ_OS_SEM_INSPECAOFINAL")]
        public char? BloqOsSemInspecaofinal { get; set; }
        /// <summary>
        /// The list is limited to 100 characters, and its format is not validated.
        /// </summary>
        [MaxLength(100)]
        [Column("DEPTOS_IMP_SERVICO_COM_TEMPO")]
        public string? DeptosImpServicoComTempo { get; set; }
        [Column("IMPRIME_DESCR_SOLICITACAO_RPS")]
        public char? ImprimeDescrSolicitacaoRps { get; set; }
        /// <summary>
        /// The four Agrupar flags are optional chars, each validated independently.
        /// </summary>
        [Column("AGRUPAR_EXTERNA")]
        public char? AgruparExterna { get; set; }
        [Column("AGRUPAR_INTERNA")]
        public char? AgruparInterna { get; set; }
        [Column("AGRUPAR_GARANTIA")]
        public char? AgruparGarantia { get; set; }
        [Column("AGRUPAR_REVISAO")]
        public char? AgruparRevisao { get; set; }
        [Column("VALIDA_SERIE_MAODEOBRA")]
        public char? ValidaSerieMaodeobra { get; set; }
        [Column("ENCERRAR_OS_POR_SOLICITACAO")]
        public char? EncerrarOsPorSolicitacao { get; set; }
        [Column("AUTOSHOP_ESTOQUE_ZERO")]
        public char? AutoshopEstoqueZero { get; set; }
        [Column("PERMITE_PECA_PARALELA_GAR")]
        public char? PermitePecaParalelaGar { get; set; }
        [Column("RETER_IR_GAR_PC")]
        public char? ReterIrGarPc { get; set; }
        [Column("BLOQUEAR_REQ_PECA_SEM_ORC_APRO")]
        public char? BloquearReqPecaSemOrcApro { get; set; }
        /// <summary>
        /// This is the last optional char flag. Like the others, it accepts null or any character.
        /// </summary>
        [Column("UTILIZA_NOME_FANTASIA")]
        public char? UtilizaNomeFantasia { get; set; }
    }
}
