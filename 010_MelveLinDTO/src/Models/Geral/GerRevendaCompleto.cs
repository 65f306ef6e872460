/*
 * Holds one complete configuration record as a flat set of settable auto-properties, extending
 * GerRevendaBaseModel with several hundred more values and no behaviour of its own. Each property
 * is paired through a Column attribute with an upper-case column name. Most are nullable, so an
 * absent value stays distinct from 0 or '\0'. The only rules the type expresses are
 * DataAnnotations attributes (Required, Range and MaxLength), and these act only when a caller
 * runs a validator such as Validator.TryValidateObject over an instance. Nothing here sets
 * defaults, cross-checks related values or needs setters called in any order.
 */
using System;
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;


namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// A new instance holds null for every nullable or reference property and the type default for
    /// the rest: 0 for numbers, '\0' for char, DateTime.MinValue for DateTime. Every getter returns
    /// exactly what the last set stored.
    /// </summary>
    public class GerRevendaCompleto : GerRevendaBaseModel
    {
		
		/// <summary>
		/// The four Tributa values are int? with no Range and no Required. Null passes validation,
		/// and so does any int, negatives included.
		/// </summary>
		[Column("TRIBUTA_FRETE")]
		public int? TributaFrete { get; set; }
		
		[Column("TRIBUTA_SEGURO")]
		public int? TributaSeguro { get; set; }
		
		[Column("TRIBUTA_ENCARGOS")]
		public int? TributaEncargos { get; set; }
		
		[Column("TRIBUTA_FRANQUIA")]
		public int? TributaFranquia { get; set; }
		
		/// <summary>
		/// Required can never fail on a non-nullable int, because the value is never null. An unset
		/// ModeloNfveiculos is 0, which also passes Range(0, 999), so validation cannot tell a
		/// model that was never assigned from model 0.
		/// </summary>
		[Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
		[Column("MODELO_NFVEICULOS")]
		public int ModeloNfveiculos { get; set; }
		
		/// <summary>
		/// Range checks the numeric value, not the digit count its message speaks of. For example,
		/// 999 passes, 1000 fails with that message, and -1 also fails although it has one digit.
		/// </summary>
		[Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
		[Column("MODELO_NFPECAS")]
		public int ModeloNfpecas { get; set; }
		
		[Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
		[Column("MODELO_NFOFICINA")]
		public int ModeloNfoficina { get; set; }
		
		/// <summary>
		/// Unlike its required neighbours, ModeloNfentrada is int? with no Range. Both null and
		/// values above 999, such as 1500, pass validation.
		/// </summary>
		[Column("MODELO_NFENTRADA")]
		public int? ModeloNfentrada { get; set; }
		
		[Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
		[Column("MODELO_FATURA")]
		public int ModeloFatura { get; set; }
		
		/// <summary>
		/// The message text has no placeholder for the member name, so it reads the same whichever
		/// of these Modelo properties fails. When the validator is given the object's properties,
		/// the failing member is identified through ValidationResult.MemberNames.
		/// </summary>
		[Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
		[Column("MODELO_DUPLICATA")]
		public int ModeloDuplicata { get; set; }
		
		[Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
		[Column("MODELO_BLOQUETO")]
		public int ModeloBloqueto { get; set; }
		
		/// <summary>
		/// Plain int? columns like this carry no validation at all. Any int or null is accepted,
		/// and nothing here checks that the number refers to an existing record.
		/// </summary>
		[Column("CLIENTE")]
		public int? Cliente { get; set; }
		
		[Column("CODFISCAL_OPERACAO")]
		public int? CodfiscalOperacao { get; set; }
		
		[Column("CODFISCAL_OPERACAO_ENTRADAS")]
		public int? CodfiscalOperacaoEntradas { get; set; }
		
		/// <summary>
		/// Required on a string rejects null, an empty string and, because AllowEmptyStrings is
		/// left false, a string of only spaces. MaxLength(50) then accepts a 50-character name and
		/// rejects a 51-character one.
		/// </summary>
		[Required]
		[MaxLength(50)]
		[Column("RAZAO_SOCIAL")]
		public string RazaoSocial { get; set; }
		
		/// <summary>
		/// MaxLength(14) caps the stored characters. Any separators present in the value count
		/// toward the limit, so fourteen digits plus punctuation exceed it and fail.
		/// </summary>
		[Required]
		[MaxLength(14)]
		[Column("CNPJ")]
		public string Cnpj { get; set; }
		
		[Required]
		[MaxLength(50)]
		[Column("ENDERECO")]
		public string Endereco { get; set; }
		
		/// <summary>
		/// Stored as an int, so a house number containing letters cannot be held. Range admits 0
		/// through 999999 and rejects 1000000, and 0 is indistinguishable from an unset value.
		/// </summary>
		[Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		[Column("NRO_ENDERECO")]
		public int NroEndereco { get; set; }
		
		[Required]
		[MaxLength(30)]
		[Column("BAIRRO")]
		public string Bairro { get; set; }
		
		[Required]
		[MaxLength(30)]
		[Column("CIDADE")]
		public string Cidade { get; set; }
		
		/// <summary>
		/// As an int, this value drops leading zeros: 01234567 is stored as 1234567, so an
		/// eight-digit display must pad on output. Range(0, 99999999) admits every eight-digit
		/// number and rejects negatives.
		/// </summary>
		[Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
		[Column("CEP")]
		public int Cep { get; set; }
		
		/// <summary>
		/// Required cannot fail on a non-nullable DateTime. An unassigned value is
		/// DateTime.MinValue and still validates.
		/// </summary>
		[Required]
		[Column("DTA_PROCESSAMENTO")]
		public DateTime DtaProcessamento { get; set; }
		
		/// <summary>
		/// The four required percentages are non-nullable doubles with no Range. Zero, negative
		/// values and NaN all pass validation, and nothing in the class fixes whether 5 means five
		/// percent or a fraction.
		/// </summary>
		[Required]
		[Column("PCT_ISSQN")]
		public double PctIssqn { get; set; }
		
		[Required]
		[Column("PCT_PIS")]
		public double PctPis { get; set; }
		
		[Required]
		[Column("PCT_COFINS")]
		public double PctCofins { get; set; }
		
		[Required]
		[Column("PCT_IR")]
		public double PctIr { get; set; }
		
		/// <summary>
		/// Single-character flags such as this are char, and Required on a char is always met. The
		/// default '\0' counts as present, so a record whose flag was never set still validates.
		/// </summary>
		[Required]
		[Column("CDCI_AUTOMATICO")]
		public char CdciAutomatico { get; set; }
		
		[Required]
		[Column("LUCRO_PRESUMIDO")]
		public char LucroPresumido { get; set; }
		
		[Required]
		[Column("IPI_BASE_PIS")]
		public char IpiBasePis { get; set; }
		
		/// <summary>
		/// Required and MaxLength(10) together admit one to ten non-blank characters. A null, empty
		/// or all-space value fails Required before length is considered.
		/// </summary>
		[Required]
		[MaxLength(10)]
		[Column("TIPOVIA")]
		public string Tipovia { get; set; }
		
		[Required]
		[MaxLength(4)]
		[Column("MARCA")]
		public string Marca { get; set; }
		
		/// <summary>
		/// MaxLength(2) limits length only. Any one or two characters pass, since no pattern or
		/// list of allowed values is checked.
		/// </summary>
		[Required]
		[MaxLength(2)]
		[Column("UF")]
		public string Uf { get; set; }
		
		/// <summary>
		/// From here on, most strings carry MaxLength without Required. MaxLength treats null as
		/// valid, so these may stay unset. An empty string also passes, because length 0 is within
		/// any limit.
		/// </summary>
		[MaxLength(40)]
		[Column("NOME_FANTASIA")]
		public string NomeFantasia { get; set; }
		
		[MaxLength(20)]
		[Column("INSC_ESTADUAL")]
		public string InscEstadual { get; set; }
		
		[MaxLength(20)]
		[Column("INSC_MUNICIPAL")]
		public string InscMunicipal { get; set; }
		
		[MaxLength(20)]
		[Column("COMPLEMENTO")]
		public string Complemento { get; set; }
		
		/// <summary>
		/// Directory values are plain strings capped at 150 characters. Nothing here checks that
		/// the path exists, ends with a separator or is well formed.
		/// </summary>
		[MaxLength(150)]
		[Column("DIR_ARQUIVOS")]
		public string DirArquivos { get; set; }
		
		/// <summary>
		/// Nullable char flags like this hold null when unset, which is distinct both from '\0' and
		/// from any letter. A reader of these values meets three cases: null, the default
		/// character, and a set character.
		/// </summary>
		[Column("DESC_ICMS")]
		public char? DescIcms { get; set; }
		
		/// <summary>
		/// Nullable doubles such as this percentage hold binary floating-point values. A decimal
		/// like 0.65 is stored as the nearest binary fraction, not exactly.
		/// </summary>
		[Column("PCT_PIS_USADOS")]
		public double? PctPisUsados { get; set; }
		
		/// <summary>
		/// The Obs properties are integers, not text. They carry a number, and no length or range
		/// limit applies to them.
		/// </summary>
		[Column("OBS_PADRAO_BCRED")]
		public int? ObsPadraoBcred { get; set; }
		
		[Column("REVENDA_INTEGRACAO_CONTABIL")]
		public int? RevendaIntegracaoContabil { get; set; }
		
		[Column("PCT_CSLL")]
		public double? PctCsll { get; set; }
		
		[Column("PCT_PIS_ST")]
		public double? PctPisSt { get; set; }
		
		[Column("PCT_COFINS_ST")]
		public double? PctCofinsSt { get; set; }
		
		[Column("IMP_BRUTO_SERV_NF")]
		public char? ImpBrutoServNf { get; set; }
		
		[Column("COD_TRIBUT_BCRED")]
		public int? CodTributBcred { get; set; }
		
		[Column("PCT_COFINS_USADOS")]
		public double? PctCofinsUsados { get; set; }
		
		[Column("OBS_ISS_RETIDO")]
		public int? ObsIssRetido { get; set; }
		
		[Column("BLOQ_VENDA_PRAZO")]
		public char? BloqVendaPrazo { get; set; }
		
		[Column("ESTPECAS_ST")]
		public char? EstpecasSt { get; set; }
		
		[Column("MARGEM_LUCRO")]
		public double? MargemLucro { get; set; }
		
		[Column("SOMA_FRETEPF_ICMRET")]
		public char? SomaFretepfIcmret { get; set; }
		
		[Column("OBRIGATORIO_CGCCPF")]
		public char? ObrigatorioCgccpf { get; set; }
		
		/// <summary>
		/// Each Obrigatorio flag is followed by a UsuarioNotificacao int?. The two are independent,
		/// and nothing here requires the user number when the flag is set, or the reverse.
		/// </summary>
		[Column("USUARIO_NOTIFICACAO_CGCCPF")]
		public int? UsuarioNotificacaoCgccpf { get; set; }
		
		[Column("OBRIGATORIO_CFOP")]
		public char? ObrigatorioCfop { get; set; }
		
		[Column("USUARIO_NOTIFICACAO_CFOP")]
		public int? UsuarioNotificacaoCfop { get; set; }
		
		[Column("CODFISCAL_OPERACAO_FRANQUIA")]
		public int? CodfiscalOperacaoFranquia { get; set; }
		
		[Column("IPI_VENDA")]
		public char? IpiVenda { get; set; }
		
		[Column("CODFISCAL_OPERACAO_FRANQUIA_FE")]
		public int? CodfiscalOperacaoFranquiaFe { get; set; }
		
		[Column("PROCESSO_DESPESA")]
		public char? ProcessoDespesa { get; set; }
		
		[Column("ICMS_INTERESTADUAL")]
		public double? IcmsInterestadual { get; set; }
		
		[Column("CODFISCAL_OPERACAODE_NFCUPOM")]
		public int? CodfiscalOperacaodeNfcupom { get; set; }
		
		[Column("CODFISCAL_OPERACAOFE_NFCUPOM")]
		public int? CodfiscalOperacaofeNfcupom { get; set; }
		
		[Column("TEMPO_NOTA")]
		public int? TempoNota { get; set; }
		
		[Column("CALCULAR_RETENCAO_ISSQN")]
		public char? CalcularRetencaoIssqn { get; set; }
		
		[Column("IMPRIME_NF_AJUSTE_INV")]
		public char? ImprimeNfAjusteInv { get; set; }
		
		/// <summary>
		/// Same 150-character cap as DirArquivos, but a separate value. Setting one directory
		/// leaves the other unchanged.
		/// </summary>
		[MaxLength(150)]
		[Column("DIR_ARQUIVOS_EXPORTACAO")]
		public string DirArquivosExportacao { get; set; }
		
		[Column("SEPARAR_NOTAS_PECAS_ST")]
		public char? SepararNotasPecasSt { get; set; }
		
		[Column("ALIQUOTA_ISSQN_LEASING")]
		public double? AliquotaIssqnLeasing { get; set; }
		
		[Column("MODELO_NFPRESTSERV")]
		public int? ModeloNfprestserv { get; set; }
		
		[Column("BASE_ISSQN_BRUTA")]
		public char? BaseIssqnBruta { get; set; }
		
		[Column("EMITIR_CONTRANOTA")]
		public char? EmitirContranota { get; set; }
		
		[Column("PCT_PIS_MAQ_USADA")]
		public double? PctPisMaqUsada { get; set; }
		
		[Column("PCT_COFINS_MAQ_USADA")]
		public double? PctCofinsMaqUsada { get; set; }
		
		/// <summary>
		/// Unlike the percentages, this threshold is decimal?, which stores base-10 amounts
		/// exactly: 0.10 stays 0.10, whereas a double holds only the nearest binary value.
		/// Comparisons against it are therefore exact.
		/// </summary>
		[Column("ISSQN_MINIMO_RETENCAO")]
		public decimal? IssqnMinimoRetencao { get; set; }
		
		[Column("BLOQUEAR_CLI_VEND_OFI")]
		public char? BloquearCliVendOfi { get; set; }
		
		[Column("BLOQUEAR_CLI_VEND_PEC")]
		public char? BloquearCliVendPec { get; set; }
		
		[Column("BLOQUEAR_CLI_VEND_VEI")]
		public char? BloquearCliVendVei { get; set; }
		
		[Column("CONTROLA_ECF_SC")]
		public char? ControlaEcfSc { get; set; }
		
		/// <summary>
		/// Another required char. As with CdciAutomatico, Required cannot reject the default '\0',
		/// so this flag validates whether or not it was ever assigned.
		/// </summary>
		[Required]
		[Column("FRETE_RATEADO_NOTA")]
		public char FreteRateadoNota { get; set; }
		
		[Column("OBS_FRETE")]
		public int? ObsFrete { get; set; }
		
		/// <summary>
		/// Image directories share the 150-character cap. They are validated only for length, with
		/// no check that the folder is reachable.
		/// </summary>
		[MaxLength(150)]
		[Column("DIR_IMAGEM_CLIENTE")]
		public string DirImagemCliente { get; set; }
		
		[MaxLength(150)]
		[Column("DIR_IMAGEM_NOTA_FISCAL")]
		public string DirImagemNotaFiscal { get; set; }
		
		/// <summary>
		/// TerminacaoImagem is a string of up to 50 characters, while the neighbouring
		/// SeparadorImagem is a single nullable char. A separator longer than one character
		/// therefore cannot be stored.
		/// </summary>
		[MaxLength(50)]
		[Column("TERMINACAO_IMAGEM")]
		public string TerminacaoImagem { get; set; }
		
		[Column("SEPARADOR_IMAGEM")]
		public char? SeparadorImagem { get; set; }
		
		[Required]
		[Column("IMPRIME_NSU")]
		public char ImprimeNsu { get; set; }
		
		[Column("IMP_VLRBRUTO_NF_ISSRET")]
		public char? ImpVlrbrutoNfIssret { get; set; }
		
		[Column("EH_ENCERRAMES_CONVERSAO")]
		public char? EhEncerramesConversao { get; set; }
		
		[Column("LIMPAR_PARAMETROS_CONSULTAS")]
		public char? LimparParametrosConsultas { get; set; }
		
		[Column("IMPNF_PECSERV_FORM_SEPARADO")]
		public char? ImpnfPecservFormSeparado { get; set; }
		
		[Column("MODELO_NFENTRADA_VEICULO")]
		public int? ModeloNfentradaVeiculo { get; set; }
		
		[Column("CONTROLA_ECF_MG")]
		public char? ControlaEcfMg { get; set; }
		
		[Column("PCT_INSS")]
		public double? PctInss { get; set; }
		
		[Column("OBS_INSS_RETIDO")]
		public int? ObsInssRetido { get; set; }
		
		/// <summary>
		/// This first group of mail settings is split across user, password, host, port and a
		/// separate address, each assigned on its own. PortEmail is int? with no Range, so 0 or a
		/// negative port passes validation.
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
		
		[Column("PORT_EMAIL")]
		public int? PortEmail { get; set; }
		
		[MaxLength(50)]
		[Column("EMAIL_AGENDA")]
		public string EmailAgenda { get; set; }
		
		/// <summary>
		/// The start and end of this window are separate DateTime? values holding a full date as
		/// well as a time of day. The class neither requires both to be set nor requires the start
		/// to precede the end.
		/// </summary>
		[Column("HORARIO_BLOQUEIO_INI")]
		public DateTime? HorarioBloqueioIni { get; set; }
		
		[Column("HORARIO_BLOQUEIO_FIM")]
		public DateTime? HorarioBloqueioFim { get; set; }
		
		/// <summary>
		/// A day count with no Range, so a negative or zero value passes validation just as a
		/// positive one does.
		/// </summary>
		[Column("QTDE_DIAS_PERMITIDOS")]
		public int? QtdeDiasPermitidos { get; set; }
		
		[Column("OBS_ICMS_COMO_DESC")]
		public int? ObsIcmsComoDesc { get; set; }
		
		[Column("USUARIO_RETORNO")]
		public int? UsuarioRetorno { get; set; }
		
		[Column("USA_NFE")]
		public char? UsaNfe { get; set; }
		
		/// <summary>
		/// The normal and contingency series are separate int? values. Nothing prevents both from
		/// holding the same number.
		/// </summary>
		[Column("SERIE_NFE")]
		public int? SerieNfe { get; set; }
		
		[Column("SERIE_NFE_CONTINGENCIA")]
		public int? SerieNfeContingencia { get; set; }
		
		/// <summary>
		/// The five folder properties that follow share a 255-character cap, larger than the 150
		/// used by the Dir properties. Each is validated only for length.
		/// </summary>
		[MaxLength(255)]
		[Column("PASTA_NFE_REQUISICAO")]
		public string PastaNfeRequisicao { get; set; }
		
		[MaxLength(255)]
		[Column("PASTA_NFE_RESPOSTA")]
		public string PastaNfeResposta { get; set; }
		
		[MaxLength(255)]
		[Column("PASTA_NFE_STATUS")]
		public string PastaNfeStatus { get; set; }
		
		[MaxLength(255)]
		[Column("PASTA_NFE_EMITIDA")]
		public string PastaNfeEmitida { get; set; }
		
		[MaxLength(255)]
		[Column("PASTA_NFE_RECEBIDA")]
		public string PastaNfeRecebida { get; set; }
		
		/// <summary>
		/// Held as a string of up to five characters, so leading zeros survive, unlike the numeric
		/// Cep. Up to fifteen characters are allowed in the next code.
		/// </summary>
		[MaxLength(5)]
		[Column("COD_SERVICO_ISSQN")]
		public string CodServicoIssqn { get; set; }
		
		[MaxLength(15)]
		[Column("COD_CNAE_FISCAL")]
		public string CodCnaeFiscal { get; set; }
		
		[Column("DEVOLVE_COM_ADJUDICACAO")]
		public char? DevolveComAdjudicacao { get; set; }
		
		[Column("VERIFICA_MUNICIPIO")]
		public char? VerificaMunicipio { get; set; }
		
		/// <summary>
		/// The periodic-change flag and its two day counts are independent. No rule keeps the
		/// warning count below the change interval, and either count may be null while the flag is
		/// set.
		/// </summary>
		[Column("TROCA_SENHA_PERIODICA")]
		public char? TrocaSenhaPeriodica { get; set; }
		
		[Column("QTDE_DIAS_TROCA_SENHA")]
		public int? QtdeDiasTrocaSenha { get; set; }
		
		[Column("QTDE_DIAS_AVISA_TROCA")]
		public int? QtdeDiasAvisaTroca { get; set; }
		
		[Column("ORDENA_NOTA")]
		public char? OrdenaNota { get; set; }
		
		[Column("OBS_SUFRAMA")]
		public int? ObsSuframa { get; set; }
		
		[Column("IMP_VLRBRUTO_NF_INSSRET")]
		public char? ImpVlrbrutoNfInssret { get; set; }
		
		[Column("IMP_TOTAL_CST_ALIQICMS_NF")]
		public char? ImpTotalCstAliqicmsNf { get; set; }
		
		[Column("IMPRIME_NFSERVICOS_OUTROFORM")]
		public char? ImprimeNfservicosOutroform { get; set; }
		
		/// <summary>
		/// The two Rateio flags are required chars and, like the others, satisfied by '\0'. They
		/// remain separate values that may differ from each other.
		/// </summary>
		[Required]
		[Column("RATEIO_DESPESA_CONTABIL")]
		public char RateioDespesaContabil { get; set; }
		
		[Required]
		[Column("RATEIO_DESPESA_GERENCIAL")]
		public char RateioDespesaGerencial { get; set; }
		
		/// <summary>
		/// This percentage is an int?, so it holds whole numbers only, unlike the Pct doubles.
		/// TamanhoMaximoBd next to it has no unit stated in the code.
		/// </summary>
		[Column("PCT_LIVRE_BD")]
		public int? PctLivreBd { get; set; }
		
		[Column("TAMANHO_MAXIMO_BD")]
		public int? TamanhoMaximoBd { get; set; }
		
		[Column("CONTABILIDADE_SUMARIZADA")]
		public char? ContabilidadeSumarizada { get; set; }
		
		[MaxLength(20)]
		[Column("SERVIDOR_NFE")]
		public string ServidorNfe { get; set; }
		
		[MaxLength(20)]
		[Column("SERVIDOR_NFE_BKP")]
		public string ServidorNfeBkp { get; set; }
		
		/// <summary>
		/// Up to 400 characters, more than the 255 used for PathCertificado further down. The two
		/// certificate values are separate strings.
		/// </summary>
		[MaxLength(400)]
		[Column("NFE_CERTIFICADO")]
		public string NfeCertificado { get; set; }
		
		/// <summary>
		/// An int? with no Range: any environment number, or null, passes validation.
		/// </summary>
		[Column("NFE_AMBIENTE")]
		public int? NfeAmbiente { get; set; }
		
		[MaxLength(10)]
		[Column("NFE_UF_NORMAL")]
		public string NfeUfNormal { get; set; }
		
		[MaxLength(10)]
		[Column("NFE_UF_CONTINGENCIA")]
		public string NfeUfContingencia { get; set; }
		
		/// <summary>
		/// A second full set of mail settings begins here with the Nfe prefix, and a third later
		/// with Nfs. Each set has its own server, port, user, password, subject, message, sender
		/// and copy, and all are stored independently of the first group.
		/// </summary>
		[Column("NFE_ENVIA_EMAIL")]
		public char? NfeEnviaEmail { get; set; }
		
		[MaxLength(200)]
		[Column("NFE_SERVIDOR_EMAIL")]
		public string NfeServidorEmail { get; set; }
		
		[Column("NFE_PORTA_EMAIL")]
		public int? NfePortaEmail { get; set; }
		
		[MaxLength(100)]
		[Column("NFE_USUARIO_EMAIL")]
		public string NfeUsuarioEmail { get; set; }
		
		[MaxLength(50)]
		[Column("NFE_SENHA_EMAIL")]
		public string NfeSenhaEmail { get; set; }
		
		[MaxLength(100)]
		[Column("NFE_ASSUNTO_EMAIL")]
		public string NfeAssuntoEmail { get; set; }
		
		/// <summary>
		/// The message body allows up to 1000 characters, the largest text limit in this group. The
		/// subject and sender above are capped at 100.
		/// </summary>
		[MaxLength(1000)]
		[Column("NFE_MENSAGEM_EMAIL")]
		public string NfeMensagemEmail { get; set; }
		
		[MaxLength(100)]
		[Column("NFE_EMAIL_ENVIO")]
		public string NfeEmailEnvio { get; set; }
		
		/// <summary>
		/// MaxLength(-1) is the DataAnnotations marker for the largest length allowed, so
		/// validation accepts a byte array of any size. Null also passes, and the bytes are not
		/// checked for any image format.
		/// </summary>
		[MaxLength(-1)]
		[Column("LOGOMARCA")]
		public byte[] Logomarca { get; set; }
		
		[Column("PRECISA_SECAOOFI_NFDESPESA")]
		public char? PrecisaSecaoofiNfdespesa { get; set; }
		
		[Column("PERGUNTA_SEPARA_PECSERV")]
		public char? PerguntaSeparaPecserv { get; set; }
		
		[Column("USA_NFE_SERVICOS")]
		public char? UsaNfeServicos { get; set; }
		
		[MaxLength(200)]
		[Column("NFE_SERVICO_URL_ENTRADA")]
		public string NfeServicoUrlEntrada { get; set; }
		
		[MaxLength(200)]
		[Column("NFE_SERVICO_URL_SAIDA")]
		public string NfeServicoUrlSaida { get; set; }
		
		[Column("NFE_SERVICO_COD_MUNICIPIO")]
		public int? NfeServicoCodMunicipio { get; set; }
		
		[Column("USUARIO_NOTIFICACAO_NFE")]
		public int? UsuarioNotificacaoNfe { get; set; }
		
		/// <summary>
		/// A required char flag. Its default '\0' satisfies Required, so leaving it unset does not
		/// cause a validation error.
		/// </summary>
		[Required]
		[Column("GERA_DET_VEICULO")]
		public char GeraDetVeiculo { get; set; }
		
		/// <summary>
		/// User and password are independent strings capped at 30 and 20 characters. Either may be
		/// null while the other is set.
		/// </summary>
		[MaxLength(30)]
		[Column("USUARIO_SMS")]
		public string UsuarioSms { get; set; }
		
		[MaxLength(20)]
		[Column("SENHA_SMS")]
		public string SenhaSms { get; set; }
		
		[Column("IMP_TITULOS_VLR_PROPORC")]
		public char? ImpTitulosVlrProporc { get; set; }
		
		[Column("GERA_NRO_CUPOM_RAPIDO")]
		public char? GeraNroCupomRapido { get; set; }
		
		[Column("DET_VEICULOS_USADO")]
		public char? DetVeiculosUsado { get; set; }
		
		[Column("PERMITE_NF_DESP_CLIENTE")]
		public char? PermiteNfDespCliente { get; set; }
		
		[Column("USA_PAF_ECF")]
		public char? UsaPafEcf { get; set; }
		
		[Column("OBS_DADOS_ADICIONAIS")]
		public int? ObsDadosAdicionais { get; set; }
		
		/// <summary>
		/// Plain int? settings like this carry no limits. Code reading them must handle null as
		/// well as any int.
		/// </summary>
		[Column("EXTENSAO_RELATORIO")]
		public int? ExtensaoRelatorio { get; set; }
		
		[Column("PCT_IR_PECAS")]
		public double? PctIrPecas { get; set; }
		
		[Column("OBS_PCC")]
		public int? ObsPcc { get; set; }
		
		[Column("TIPO_MARCA")]
		public char? TipoMarca { get; set; }
		
		/// <summary>
		/// Same unbounded byte-array handling as Logomarca. An empty array and null both pass
		/// validation.
		/// </summary>
		[MaxLength(-1)]
		[Column("LOGO_PREFEITURA")]
		public byte[] LogoPrefeitura { get; set; }
		
		[MaxLength(200)]
		[Column("NFE_SERVICO_URL_CANCEL")]
		public string NfeServicoUrlCancel { get; set; }
		
		[Column("NAO_IMP_DADOS_VEIC_OS")]
		public char? NaoImpDadosVeicOs { get; set; }
		
		[Column("NFE_ENVIA_PDF")]
		public char? NfeEnviaPdf { get; set; }
		
		/// <summary>
		/// Two short strings of up to 20 characters. Their content is free text as far as
		/// validation goes.
		/// </summary>
		[MaxLength(20)]
		[Column("NFSE_MODELO_LAYOUT")]
		public string NfseModeloLayout { get; set; }
		
		[MaxLength(20)]
		[Column("NFSE_EMPRESA_SERVICO")]
		public string NfseEmpresaServico { get; set; }
		
		[MaxLength(30)]
		[Column("NFE_TRANSP_BRANCO")]
		public string NfeTranspBranco { get; set; }
		
		[Column("GERA_NFSE_APOS_CUPOM")]
		public char? GeraNfseAposCupom { get; set; }
		
		/// <summary>
		/// Another independent double? rate. Null here does not fall back to PctIr or any other
		/// value within this class.
		/// </summary>
		[Column("PCT_IR_SERVICOS_GOVERNO")]
		public double? PctIrServicosGoverno { get; set; }
		
		[MaxLength(200)]
		[Column("NFE_EMAIL_COPIA")]
		public string NfeEmailCopia { get; set; }
		
		/// <summary>
		/// An int? code with no Range, so null and any integer pass validation.
		/// </summary>
		[Column("COD_REGIME_TRIBUTARIO")]
		public int? CodRegimeTributario { get; set; }
		
		[Column("ENV_HORA_SAIDA")]
		public char? EnvHoraSaida { get; set; }
		
		[Column("IMP_DATAHORA_SAIDA")]
		public char? ImpDatahoraSaida { get; set; }
		
		[Column("MODELO_FICHA_INDIVIDUAL")]
		public int? ModeloFichaIndividual { get; set; }
		
		[Column("NFE_VERIFICA_EMAIL")]
		public char? NfeVerificaEmail { get; set; }
		
		[Column("IMPRIMIR_DEDUCOES_NFSE")]
		public char? ImprimirDeducoesNfse { get; set; }
		
		[Column("ENVIA_NFE_TRANSPORTADORA")]
		public char? EnviaNfeTransportadora { get; set; }
		
		[Column("IMPRIMIR_INFCOMPLEM_OUTRASINF")]
		public char? ImprimirInfcomplemOutrasinf { get; set; }
		
		[Column("ARREDONDA_ISSQN")]
		public char? ArredondaIssqn { get; set; }
		
		[Column("CONSISTE_SIMULACAO_RES")]
		public char? ConsisteSimulacaoRes { get; set; }
		
		[Column("REVENDA_MONTADORA")]
		public char? RevendaMontadora { get; set; }
		
		[Column("USA_CONVENIO_DESPESAS")]
		public char? UsaConvenioDespesas { get; set; }
		
		[Column("OBS_RECIBOS")]
		public int? ObsRecibos { get; set; }
		
		[Column("BLOQ_VENDA_VEIC_NOVO_OS_INT")]
		public char? BloqVendaVeicNovoOsInt { get; set; }
		
		[Column("BLOQ_VENDA_VEIC_USADO_OS_INT")]
		public char? BloqVendaVeicUsadoOsInt { get; set; }
		
		[Column("HOMOLOGACAO")]
		public char? Homologacao { get; set; }
		
		[Column("NAOTIRA_ICMS_FRETEPF_ICMRET")]
		public char? NaotiraIcmsFretepfIcmret { get; set; }
		
		[Column("NFE_IMPRIME_CRT")]
		public char? NfeImprimeCrt { get; set; }
		
		[Column("PCT_MVA_ICMSST_FPF")]
		public double? PctMvaIcmsstFpf { get; set; }
		
		[Column("PCT_ALIQICMS_ICMSRET_PF")]
		public double? PctAliqicmsIcmsretPf { get; set; }
		
		[Column("IMP_OBSERVACAO_REVENDA_NFSE")]
		public char? ImpObservacaoRevendaNfse { get; set; }
		
		/// <summary>
		/// This text allows up to 500 characters. The char? flag just above is a separate value,
		/// and nothing ties the two together.
		/// </summary>
		[MaxLength(500)]
		[Column("OBSERVACAO_REVENDA_NFSE")]
		public string ObservacaoRevendaNfse { get; set; }
		
		/// <summary>
		/// A third unbounded byte array, validated the same way as Logomarca and LogoPrefeitura.
		/// </summary>
		[MaxLength(-1)]
		[Column("LOGO_AGENDA")]
		public byte[] LogoAgenda { get; set; }
		
		[Column("INTEGRA_TITULOPGTO_CONT")]
		public char? IntegraTitulopgtoCont { get; set; }
		
		/// <summary>
		/// Up to five characters, so a multi-character sequence fits here, unlike SeparadorImagem,
		/// which holds one char.
		/// </summary>
		[MaxLength(5)]
		[Column("QUEBRA_LINHA")]
		public string QuebraLinha { get; set; }
		
		[Column("NF_SEM_IMPRIMIR_VAL_IPI")]
		public char? NfSemImprimirValIpi { get; set; }
		
		/// <summary>
		/// ArrendondaIssqn is stored in its own column, independent of ArredondaIssqn above.
		/// Assigning one leaves the other unchanged.
		/// </summary>
		[Column("ARRENDONDA_ISSQN")]
		public char? ArrendondaIssqn { get; set; }
		
		/// <summary>
		/// No Range applies, so a negative decimal count passes validation, as does null.
		/// </summary>
		[Column("ARREDONDAMENTO_DECIMAIS")]
		public int? ArredondamentoDecimais { get; set; }
		
		[Column("SELECIONA_MUNICIPIO_ISSQN")]
		public char? SelecionaMunicipioIssqn { get; set; }
		
		/// <summary>
		/// The third mail group, with the Nfs prefix, mirrors the Nfe group's fields and length
		/// limits: 200 for server and copy, 100 for user, subject and sender, 50 for password and
		/// 1000 for the message.
		/// </summary>
		[Column("NFS_ENVIA_EMAIL")]
		public char? NfsEnviaEmail { get; set; }
		
		[MaxLength(200)]
		[Column("NFS_SERVIDOR_EMAIL")]
		public string NfsServidorEmail { get; set; }
		
		[Column("NFS_PORTA_EMAIL")]
		public int? NfsPortaEmail { get; set; }
		
		[MaxLength(100)]
		[Column("NFS_USUARIO_EMAIL")]
		public string NfsUsuarioEmail { get; set; }
		
		[MaxLength(50)]
		[Column("NFS_SENHA_EMAIL")]
		public string NfsSenhaEmail { get; set; }
		
		[MaxLength(100)]
		[Column("NFS_ASSUNTO_EMAIL")]
		public string NfsAssuntoEmail { get; set; }
		
		[MaxLength(1000)]
		[Column("NFS_MENSAGEM_EMAIL")]
		public string NfsMensagemEmail { get; set; }
		
		[MaxLength(100)]
		[Column("NFS_EMAIL_ENVIO")]
		public string NfsEmailEnvio { get; set; }
		
		[MaxLength(200)]
		[Column("NFS_EMAIL_COPIA")]
		public string NfsEmailCopia { get; set; }
		
		[Column("OBRIGAR_FONTE_FORNEC_NFENTRADA")]
		public char? ObrigarFonteFornecNfentrada { get; set; }
		
		[MaxLength(50)]
		[Column("NFS_AEDF")]
		public string NfsAedf { get; set; }
		
		/// <summary>
		/// An int? that, like the other record numbers here, is not checked against anything by
		/// this class.
		/// </summary>
		[Column("NFS_REVENDA_MATRIZ")]
		public int? NfsRevendaMatriz { get; set; }
		
		[Column("HOMOLOG_TEF")]
		public char? HomologTef { get; set; }
		
		[Column("TEMPOESPERA_SAP")]
		public int? TempoesperaSap { get; set; }
		
		[Column("ALTERA_PLANO_CONTAS")]
		public char? AlteraPlanoContas { get; set; }
		
		/// <summary>
		/// Time amounts here are bare ints with no unit attached. QdtHorasDifServidor may be
		/// negative, since no Range limits it.
		/// </summary>
		[Column("TEMPO_MAXIMO_CANC_NOTA")]
		public int? TempoMaximoCancNota { get; set; }
		
		[Column("QDT_HORAS_DIF_SERVIDOR")]
		public int? QdtHorasDifServidor { get; set; }
		
		[Column("ENVIA_QTD_IGUAL_1_DSF")]
		public char? EnviaQtdIgual1Dsf { get; set; }
		
		[Column("VER_ORCAMENTO_DESPESA")]
		public char? VerOrcamentoDespesa { get; set; }
		
		/// <summary>
		/// SSL use is flagged separately for each of the three mail groups, and TLS likewise
		/// further down, so each group's settings can differ from the others.
		/// </summary>
		[Column("NFE_UTILIZA_SSL_EMAIL")]
		public char? NfeUtilizaSslEmail { get; set; }
		
		[Column("UTILIZA_SSL_EMAIL")]
		public char? UtilizaSslEmail { get; set; }
		
		[Column("NFS_UTILIZA_SSL_EMAIL")]
		public char? NfsUtilizaSslEmail { get; set; }
		
		[Column("IMP_DADOS_DI_NF_SAIDA")]
		public char? ImpDadosDiNfSaida { get; set; }
		
		[Column("CALCULA_ISSQN_COM_ISSQN_RETIDO")]
		public char? CalculaIssqnComIssqnRetido { get; set; }
		
		[Column("SO_CANCELAR_RPS_VALIDADA")]
		public char? SoCancelarRpsValidada { get; set; }
		
		/// <summary>
		/// The day count and the model number are separate int? values. One may be set without the
		/// other.
		/// </summary>
		[Column("DIAS_UTILIZAR_NFRETROATIVA")]
		public int? DiasUtilizarNfretroativa { get; set; }
		
		[Column("MODELO_NFRETROATIVA")]
		public int? ModeloNfretroativa { get; set; }
		
		/// <summary>
		/// Capped at two characters, with no pattern check. Any two characters, or one, pass.
		/// </summary>
		[MaxLength(2)]
		[Column("TIPO_UTILIZACAO_NFE")]
		public string TipoUtilizacaoNfe { get; set; }
		
		[MaxLength(255)]
		[Column("WS_INTEGRACAO_NFE")]
		public string WsIntegracaoNfe { get; set; }
		
		[MaxLength(255)]
		[Column("PATH_SCHEMA_NFE")]
		public string PathSchemaNfe { get; set; }
		
		/// <summary>
		/// Two endpoint strings, one for each environment suffix, each up to 400 characters. The
		/// class holds both at once and does not choose between them.
		/// </summary>
		[MaxLength(400)]
		[Column("WS_RECEPCAO_DPEC_HOM")]
		public string WsRecepcaoDpecHom { get; set; }
		
		[MaxLength(400)]
		[Column("WS_RECEPCAO_DPEC_PRO")]
		public string WsRecepcaoDpecPro { get; set; }
		
		/// <summary>
		/// The path and password are separate strings capped at 255 and 40 characters. Validation
		/// does not check that the file at the path exists.
		/// </summary>
		[MaxLength(255)]
		[Column("PATH_CERTIFICADO")]
		public string PathCertificado { get; set; }
		
		[MaxLength(40)]
		[Column("PASSWORD_CERTIFICADO")]
		public string PasswordCertificado { get; set; }
		
		[MaxLength(150)]
		[Column("DIR_ARQUIVOS_XML")]
		public string DirArquivosXml { get; set; }
		
		[MaxLength(40)]
		[Column("USUARIO_NFSE")]
		public string UsuarioNfse { get; set; }
		
		[MaxLength(300)]
		[Column("SENHA_NFSE")]
		public string SenhaNfse { get; set; }
		
		/// <summary>
		/// An int? with no Range, so any whole number, or null, passes validation.
		/// </summary>
		[Column("FUSO_HORARIO")]
		public int? FusoHorario { get; set; }
		
		[Column("IMP_MARCA_AGUA_NOTAS")]
		public char? ImpMarcaAguaNotas { get; set; }
		
		[Column("UTILIZA_OFFICE_365")]
		public char? UtilizaOffice365 { get; set; }
		
		[Column("NFE_UTILIZA_OFFICE_365")]
		public char? NfeUtilizaOffice365 { get; set; }
		
		[Column("ATIVA_DPEC_AUTOMATICO")]
		public char? AtivaDpecAutomatico { get; set; }
		
		[Column("UTILIZA_SUFRAMA_NORDESTE")]
		public char? UtilizaSuframaNordeste { get; set; }
		
		[Column("USA_NFCE")]
		public char? UsaNfce { get; set; }
		
		[MaxLength(250)]
		[Column("NFCE_ENDERECO")]
		public string NfceEndereco { get; set; }
		
		/// <summary>
		/// Nullable char selectors such as this accept any single character. No set of allowed
		/// letters is checked here.
		/// </summary>
		[Column("NFE_TIPO_CONEXAO")]
		public char? NfeTipoConexao { get; set; }
		
		[Column("NFE_BLOQ_CLIENTE_CAD")]
		public char? NfeBloqClienteCad { get; set; }
		
		[Column("USUARIO_DPEC")]
		public int? UsuarioDpec { get; set; }
		
		[Column("MODELO_NFCE")]
		public int? ModeloNfce { get; set; }
		
		[Column("USA_NOTA_FISCAL_GAUCHA")]
		public char? UsaNotaFiscalGaucha { get; set; }
		
		[Column("NFSE_CONTROLA_SEQ_LOTE")]
		public char? NfseControlaSeqLote { get; set; }
		
		[Column("GERA_ISS_NORMAL_COM_ISS_RET")]
		public char? GeraIssNormalComIssRet { get; set; }
		
		[Column("NFSE_TIPO_ENVIO")]
		public char? NfseTipoEnvio { get; set; }
		
		[Column("REALIZA_ASSINATURA")]
		public char? RealizaAssinatura { get; set; }
		
		[Column("NFE_TIPO_CONTINGENCIA")]
		public char? NfeTipoContingencia { get; set; }
		
		/// <summary>
		/// Unlike the char selectors around it, this one is an int?, so comparisons against it are
		/// numeric.
		/// </summary>
		[Column("NFE_TIPO_SVC")]
		public int? NfeTipoSvc { get; set; }
		
		[Column("ZERAR_VALOR_DESCONTO_NFSE")]
		public char? ZerarValorDescontoNfse { get; set; }
		
		[Column("TEMPO_CONSULTA_ENVIO")]
		public int? TempoConsultaEnvio { get; set; }
		
		[Column("PROC_SUBSTITUICAO_NFSE")]
		public char? ProcSubstituicaoNfse { get; set; }
		
		[MaxLength(100)]
		[Column("EMPRESA_RODAPE_BRAVOS")]
		public string EmpresaRodapeBravos { get; set; }
		
		[MaxLength(5)]
		[Column("VERSAO_PAF_ECF")]
		public string VersaoPafEcf { get; set; }
		
		[Column("BLOQ_EMISSAO_DATA_DIF_ATUAL")]
		public char? BloqEmissaoDataDifAtual { get; set; }
		
		[Column("CONSISTIR_CNPXML")]
		public char? ConsistirCnpxml { get; set; }
		
		[Column("NFS_UTILIZA_OFFICE_365")]
		public char? NfsUtilizaOffice365 { get; set; }
		
		[MaxLength(100)]
		[Column("NFSE_OBS_DISC")]
		public string NfseObsDisc { get; set; }
		
		[MaxLength(100)]
		[Column("NFSE_OBS_DADOS_COMPL")]
		public string NfseObsDadosCompl { get; set; }
		
		[MaxLength(200)]
		[Column("NFSE_OBS_OUTRASINF")]
		public string NfseObsOutrasinf { get; set; }
		
		[Column("EXIGE_REFER_CST_PIS_COFINS")]
		public char? ExigeReferCstPisCofins { get; set; }
		
		/// <summary>
		/// A bare int? with no unit or lower bound. Zero and negative values pass validation.
		/// </summary>
		[Column("READTIMEOUT")]
		public int? Readtimeout { get; set; }
		
		[Column("CRITERIO_SEGURANCA_SENHA")]
		public int? CriterioSegurancaSenha { get; set; }
		
		[Column("BLOQ_CLIENTE_OUTROS")]
		public char? BloqClienteOutros { get; set; }
		
		[Column("CODIGO_DUPLICATA_ESPECIAL")]
		public int? CodigoDuplicataEspecial { get; set; }
		
		/// <summary>
		/// A decimal? threshold, so amounts such as 10.00 are compared exactly rather than as
		/// binary approximations.
		/// </summary>
		[Column("VAL_MINIMO_RETER_IRRF")]
		public decimal? ValMinimoReterIrrf { get; set; }
		
		[Column("TROCAR_REVENDA_FRENTE_CAIXA")]
		public char? TrocarRevendaFrenteCaixa { get; set; }
		
		[Column("OBS_SIMPLES_NACIONAL")]
		public int? ObsSimplesNacional { get; set; }
		
		[Column("TRIBUTA_PCC_VALOR_VENDA")]
		public char? TributaPccValorVenda { get; set; }
		
		[Column("PCC_EMNOME_CLIENTE")]
		public char? PccEmnomeCliente { get; set; }
		
		[Column("DOWNLOAD_NFE")]
		public char? DownloadNfe { get; set; }
		
		[Column("CONF_OPERACAO_AUTO")]
		public char? ConfOperacaoAuto { get; set; }
		
		[Column("DOWNLOAD_RAIZ_CNPJ")]
		public char? DownloadRaizCnpj { get; set; }
		
		[Column("EMITIR_NFE_CONJUGADA")]
		public char? EmitirNfeConjugada { get; set; }
		
		[Column("PCT_PARTILHA_ICMS_INTER")]
		public double? PctPartilhaIcmsInter { get; set; }
		
		/// <summary>
		/// The property name drops the underscore found inside the column name. The Column
		/// attribute is what carries the exact column spelling, so renaming this property leaves
		/// the column name as written.
		/// </summary>
		[Column("FORMA_CALC_IMPOSTOS_NT2015_03")]
		public char? FormaCalcImpostosNt201503 { get; set; }
		
		/// <summary>
		/// A single string of up to 100 characters. Any structure inside it is plain text to this
		/// class.
		/// </summary>
		[MaxLength(100)]
		[Column("UF_NAO_ACEITAM_ISENTO_NFST")]
		public string UfNaoAceitamIsentoNfst { get; set; }
		
		[Column("MODELO_NFDEBITO")]
		public int? ModeloNfdebito { get; set; }
		
		[MaxLength(150)]
		[Column("DIR_ARQUIVOS_TXT")]
		public string DirArquivosTxt { get; set; }
		
		[MaxLength(400)]
		[Column("WS_PAF_ECF_ENVIAR")]
		public string WsPafEcfEnviar { get; set; }
		
		[MaxLength(400)]
		[Column("WS_PAF_ECF_CONSULTAR")]
		public string WsPafEcfConsultar { get; set; }
		
		[MaxLength(400)]
		[Column("WS_PAF_ECF_VALIDAR")]
		public string WsPafEcfValidar { get; set; }
		
		[Column("CEST_NCM_DESC_CUPOM")]
		public char? CestNcmDescCupom { get; set; }
		
		[Column("INTEGRA_TITULOPGTO_CONT_CP")]
		public char? IntegraTitulopgtoContCp { get; set; }
		
		[Column("USAR_4DECIMAIS_PECAS")]
		public char? Usar4decimaisPecas { get; set; }
		
		[Column("INTEGRA_DESCONTO_SEPARADO")]
		public char? IntegraDescontoSeparado { get; set; }
		
		[Column("IMPRIMIR_ROMANEIO_DANFE")]
		public char? ImprimirRomaneioDanfe { get; set; }
		
		/// <summary>
		/// Login and password pairs recur for several integrations from here on. Each pair is two
		/// independent strings with their own limits, 50 and 100 in this one.
		/// </summary>
		[MaxLength(50)]
		[Column("LOGIN_ICARROS")]
		public string LoginIcarros { get; set; }
		
		[MaxLength(100)]
		[Column("SENHA_LOJA_ICARROS")]
		public string SenhaLojaIcarros { get; set; }
		
		[Column("ID_NO_ICARROS")]
		public int? IdNoIcarros { get; set; }
		
		/// <summary>
		/// A nullable date. Null is distinct from DateTime.MinValue, so a reader can tell a date
		/// that was never set from the earliest possible date.
		/// </summary>
		[Column("DTA_ULT_BUSCA_ICARROS_CONT")]
		public DateTime? DtaUltBuscaIcarrosCont { get; set; }
		
		[MaxLength(50)]
		[Column("LOGIN_ICARROS_FINANCEIRA")]
		public string LoginIcarrosFinanceira { get; set; }
		
		[MaxLength(100)]
		[Column("SENHA_LOJA_ICARROS_FINANCEIRA")]
		public string SenhaLojaIcarrosFinanceira { get; set; }
		
		[Column("NFSE_ENVIA_COD_DESC_VL_XML")]
		public char? NfseEnviaCodDescVlXml { get; set; }
		
		/// <summary>
		/// The value is decimal? and its quantity int?. Each is independent, and nothing multiplies
		/// or checks them here.
		/// </summary>
		[Column("NFSE_UFM_VALOR")]
		public decimal? NfseUfmValor { get; set; }
		
		[Column("NFSE_UFM_QTD")]
		public int? NfseUfmQtd { get; set; }
		
		[Column("EMITE_NFE_DEPOIS_TEF")]
		public char? EmiteNfeDepoisTef { get; set; }
		
		[Column("UTILIZA_VEP")]
		public char? UtilizaVep { get; set; }
		
		[Column("RESPEITA_LIMITE_FUNCIONARIO")]
		public char? RespeitaLimiteFuncionario { get; set; }
		
		[Column("IMPORTAR_DESPESAS_SAIDAS")]
		public char? ImportarDespesasSaidas { get; set; }
		
		/// <summary>
		/// Capped at 36 characters. Like the other keys and secrets here, the value is validated
		/// only for length.
		/// </summary>
		[MaxLength(36)]
		[Column("CHAVE_ACESSO_CHECKAUTO")]
		public string ChaveAcessoCheckauto { get; set; }
		
		[MaxLength(50)]
		[Column("SENHA_ACESSO_CHECKAUTO")]
		public string SenhaAcessoCheckauto { get; set; }
		
		[Column("EXIGE_NF_BOLETO_CHECKAUTO")]
		public char? ExigeNfBoletoCheckauto { get; set; }
		
		[Column("RECEBE_EMAIL_CHECKAUTO")]
		public char? RecebeEmailCheckauto { get; set; }
		
		[Column("CLICAR_UMA_VEZ_NFE")]
		public char? ClicarUmaVezNfe { get; set; }
		
		[Column("NFSE_XML_HYUNDAI")]
		public char? NfseXmlHyundai { get; set; }
		
		[Column("OBS_RETENCAO_PIS_COFINS")]
		public int? ObsRetencaoPisCofins { get; set; }
		
		[Column("USAR_PER_ACRESCIMO_PARTILHA")]
		public char? UsarPerAcrescimoPartilha { get; set; }
		
		[Column("FCI_USA_PEPS")]
		public char? FciUsaPeps { get; set; }
		
		[Column("OBS_VERTICAL_DUPL_LASER")]
		public int? ObsVerticalDuplLaser { get; set; }
		
		[Column("OBS_HORIZONTAL_DUPL_LASER")]
		public int? ObsHorizontalDuplLaser { get; set; }
		
		[Column("TIPO_LANCAMENTO_PREVISAO")]
		public int? TipoLancamentoPrevisao { get; set; }
		
		[Column("INTEGRA_NFDESCLIV_CONT")]
		public char? IntegraNfdesclivCont { get; set; }
		
		[Column("IMPEDENFSE_NOME_REVENDA")]
		public char? ImpedenfseNomeRevenda { get; set; }
		
		[Column("SUBTRICMSRET_TOTNF_LANCCONTAB")]
		public char? SubtricmsretTotnfLanccontab { get; set; }
		
		/// <summary>
		/// An int? with no Range; zero, negative numbers and null all pass validation.
		/// </summary>
		[Column("LICENCAS")]
		public int? Licencas { get; set; }
		
		[Column("NFSE_VENC_FATURA")]
		public char? NfseVencFatura { get; set; }
		
		[Column("USAR_CTRL_EXPEDICAO_FCX")]
		public char? UsarCtrlExpedicaoFcx { get; set; }
		
		[Column("VERIFICA_EMPREV_IMP_ATIVO")]
		public char? VerificaEmprevImpAtivo { get; set; }
		
		[Column("ALTERAR_DTA_ENTRADA_SAIDA")]
		public char? AlterarDtaEntradaSaida { get; set; }
		
		[Column("NFSE_DIAS_CANC_NOTA")]
		public int? NfseDiasCancNota { get; set; }
		
		/// <summary>
		/// Holds whatever time was last assigned. The class never updates it by itself.
		/// </summary>
		[Column("ULTIMA_EXECUCAO_AGENDA")]
		public DateTime? UltimaExecucaoAgenda { get; set; }
		
		/// <summary>
		/// Required on a char again cannot fail. An instance built without assigning it holds '\0'
		/// and still validates.
		/// </summary>
		[Required]
		[Column("USA_INTEGRACAO_FINAN_ITAU")]
		public char UsaIntegracaoFinanItau { get; set; }
		
		[Column("ITAU_FINANCEIRA")]
		public int? ItauFinanceira { get; set; }
		
		/// <summary>
		/// Held as long?: a 14-digit number fits well within long's range, but leading zeros are
		/// lost, so a value written with two leading zeros is stored without them.
		/// </summary>
		[Column("CPFCNPJ_AUTORIZADO_CREDLINE")]
		public long? CpfcnpjAutorizadoCredline { get; set; }
		
		[Column("USA_NOME_FANTASIA_RODAPE")]
		public char? UsaNomeFantasiaRodape { get; set; }
		
		/// <summary>
		/// An int? selector with no Range. Null and any integer pass validation.
		/// </summary>
		[Column("SISTEMA_SAT")]
		public int? SistemaSat { get; set; }
		
		[Column("COMO_CALCULAR_ICMS_COMO_DESC")]
		public char? ComoCalcularIcmsComoDesc { get; set; }
		
		[Column("VALIDA_CHAVE_NFE_ENTRADA")]
		public char? ValidaChaveNfeEntrada { get; set; }
		
		[Column("USA_MARKET_PLACES")]
		public char? UsaMarketPlaces { get; set; }
		
		[Column("PCC_REGIME_CAIXA")]
		public char? PccRegimeCaixa { get; set; }
		
		[Column("SUBTRAI_VAL_ISS_BASE_PISCOFINS")]
		public char? SubtraiValIssBasePiscofins { get; set; }
		
		[Column("USA_CONTROLE_SENHAS")]
		public char? UsaControleSenhas { get; set; }
		
		/// <summary>
		/// The count and the limit are separate int? values. Nothing here stops the count from
		/// exceeding the limit or keeps either one non-negative.
		/// </summary>
		[Column("NRO_SENHAS_UTILIZADAS")]
		public int? NroSenhasUtilizadas { get; set; }
		
		[Column("LIMITE_SENHAS_DIGITADAS")]
		public int? LimiteSenhasDigitadas { get; set; }
		
		[Column("RETER_PISCOFINS_ST_MONO_OP")]
		public char? ReterPiscofinsStMonoOp { get; set; }
		
		[Column("INTEGRAR_NF_BRUTO")]
		public char? IntegrarNfBruto { get; set; }
		
		/// <summary>
		/// The flag and its date are independent. The date may stay null while the flag is set, and
		/// assigning one does not change the other.
		/// </summary>
		[Column("ENVIADO_DATALAKE")]
		public char? EnviadoDatalake { get; set; }
		
		[Column("DTA_ENVIADO_DATALAKE")]
		public DateTime? DtaEnviadoDatalake { get; set; }
		
		[MaxLength(400)]
		[Column("WS_CAPTURA_LEADS_ITAU")]
		public string WsCapturaLeadsItau { get; set; }
		
		[Column("CALCULA_SN_TRATAMENTODIF")]
		public char? CalculaSnTratamentodif { get; set; }
		
		[Column("CONTRIBUINTE_IPI")]
		public char? ContribuinteIpi { get; set; }
		
		[Column("REVENDA_VENDE_OUTRA_MARCA")]
		public char? RevendaVendeOutraMarca { get; set; }
		
		[Column("HABILITA_FECHPERIODO_MENU55845")]
		public char? HabilitaFechperiodoMenu55845 { get; set; }
		
		[Column("HABILITA_FECHPERIODO_MENU55859")]
		public char? HabilitaFechperiodoMenu55859 { get; set; }
		
		/// <summary>
		/// Another 150-character directory, validated only for length.
		/// </summary>
		[MaxLength(150)]
		[Column("DIR_IMAGEM_ITEM")]
		public string DirImagemItem { get; set; }
		
		[Column("MODELO_MDFE")]
		public int? ModeloMdfe { get; set; }
		
		[Column("ICMSRET_ULT_COMPRA_NFTRANSF")]
		public char? IcmsretUltCompraNftransf { get; set; }
		
		[MaxLength(150)]
		[Column("DIR_ARQUIVOS_WEB")]
		public string DirArquivosWeb { get; set; }
		
		[Column("SUBTRAI_ICMSST_PIS_COFINS")]
		public char? SubtraiIcmsstPisCofins { get; set; }
		
		[Column("GRAVA_LANC_CX_NFCANCEL")]
		public char? GravaLancCxNfcancel { get; set; }
		
		[MaxLength(200)]
		[Column("URL_MELVELIN")]
		public string UrlMelveLin { get; set; }
		
		[Column("TROCA_SENHA_USR_NOVO")]
		public char? TrocaSenhaUsrNovo { get; set; }
		
		[Column("ICMSDESONERADO_NOVAFORMULA")]
		public char? IcmsdesoneradoNovaformula { get; set; }
		
		/// <summary>
		/// A required char flag whose default '\0' passes Required. The credentials and endpoints
		/// that follow are optional strings capped at 100 characters.
		/// </summary>
		[Required]
		[Column("USA_PAYHUB")]
		public char UsaPayhub { get; set; }
		
		[MaxLength(100)]
		[Column("USR_PAYHUB")]
		public string UsrPayhub { get; set; }
		
		[MaxLength(100)]
		[Column("PWD_PAYHUB")]
		public string PwdPayhub { get; set; }
		
		/// <summary>
		/// The integer settings in this group are int? and unchecked. Nothing verifies that the
		/// numbers refer to existing records.
		/// </summary>
		[Column("CONDICAO_ADIANTAMENTO_PAYHUB")]
		public int? CondicaoAdiantamentoPayhub { get; set; }
		
		[Column("CONS_ONLINE_CLI")]
		public char? ConsOnlineCli { get; set; }
		
		[MaxLength(100)]
		[Column("URL_CREDENCIAL_PAYHUB")]
		public string UrlCredencialPayhub { get; set; }
		
		[MaxLength(100)]
		[Column("URL_ENVIO_PAGTO_PAYHUB")]
		public string UrlEnvioPagtoPayhub { get; set; }
		
		[MaxLength(100)]
		[Column("URL_BUSCA_PAGTO_PAYHUB")]
		public string UrlBuscaPagtoPayhub { get; set; }
		
		[Column("ORIGEM_ADIANTAMENTO_PAYHUB")]
		public int? OrigemAdiantamentoPayhub { get; set; }
		
		[Column("BANCO_ADIANTAMENTO_PAYHUB")]
		public int? BancoAdiantamentoPayhub { get; set; }
		
		[Column("INTEGRACAO_ITAU")]
		public char? IntegracaoItau { get; set; }
		
		[Column("INTEGRACAO_ITAU_CROSS_SELL")]
		public char? IntegracaoItauCrossSell { get; set; }
		
		[Column("BASE_PCC_TPROD_ICMSST")]
		public char? BasePccTprodIcmsst { get; set; }
		
		[Column("NAODESCONTAR_ICMSDESONERADO")]
		public char? NaodescontarIcmsdesonerado { get; set; }
		
		[Column("UTILIZA_ICMS125_SP")]
		public char? UtilizaIcms125Sp { get; set; }
		
		[Column("USA_INTEGRACAO_FLYCHAT")]
		public char? UsaIntegracaoFlychat { get; set; }
		
		[Column("VENDEDOR_FLYCHAT")]
		public int? VendedorFlychat { get; set; }
		
		[Column("USUARIO_FLYCHAT")]
		public int? UsuarioFlychat { get; set; }
		
		[Column("DEPARTAMENTO_FLYCHAT")]
		public int? DepartamentoFlychat { get; set; }
		
		[MaxLength(100)]
		[Column("TIPO_TRANSACAO_FLYCHAT")]
		public string TipoTransacaoFlychat { get; set; }
		
		[MaxLength(100)]
		[Column("SECRET_KEY_PAYHUB")]
		public string SecretKeyPayhub { get; set; }
		
		[Column("ORIGEM_CARTAO_PAYHUB")]
		public int? OrigemCartaoPayhub { get; set; }
		
		[Column("MOTIVO_FLYCHAT")]
		public int? MotivoFlychat { get; set; }
		
		[Column("ORIGEM_TRAFEGO_FLYCHAT")]
		public int? OrigemTrafegoFlychat { get; set; }
		
		/// <summary>
		/// These two identifiers are long? while the neighbouring ones are int?, so only they can
		/// hold values beyond int's limit of 2147483647.
		/// </summary>
		[Column("TIPO_CONTATO_FLYCHAT")]
		public long? TipoContatoFlychat { get; set; }
		
		[Column("SUB_TIPO_CONTATO_FLYCHAT")]
		public long? SubTipoContatoFlychat { get; set; }
		
		/// <summary>
		/// Two observation texts of up to 200 characters each, unlike the earlier integer Obs
		/// properties.
		/// </summary>
		[MaxLength(200)]
		[Column("OBS_ITENS_SEM_FCP")]
		public string ObsItensSemFcp { get; set; }
		
		[MaxLength(200)]
		[Column("OBS_CAPANF_SEM_FCP")]
		public string ObsCapanfSemFcp { get; set; }
		
		[Column("VALIDA_LANC_CONTRAPARTIDA")]
		public char? ValidaLancContrapartida { get; set; }
		
		/// <summary>
		/// A single string of up to 2000 characters. Whatever structure it carries is plain text to
		/// this class and is not parsed here.
		/// </summary>
		[MaxLength(2000)]
		[Column("VENDEDORES_FLYCHAT")]
		public string VendedoresFlychat { get; set; }
		
		[Column("EFDICMSIPI_COMPLETO")]
		public char? EfdicmsipiCompleto { get; set; }
		
		[Column("REQUER_TLS_EMAIL")]
		public char? RequerTlsEmail { get; set; }
		
		[Column("NFE_REQUER_TLS_EMAIL")]
		public char? NfeRequerTlsEmail { get; set; }
		
		[Column("NFS_REQUER_TLS_EMAIL")]
		public char? NfsRequerTlsEmail { get; set; }
		
		[Column("PRECIFICACAO_LINXCOMMERCE")]
		public char? PrecificacaoLinxcommerce { get; set; }
		
		/// <summary>
		/// A double? coefficient with no Range, so zero, negative values and null all pass
		/// validation.
		/// </summary>
		[Column("COEF_PADRAO_LINXCOMMERCE")]
		public double? CoefPadraoLinxcommerce { get; set; }
		
		[Column("USA_LGPD")]
		public char? UsaLgpd { get; set; }
		
		/// <summary>
		/// Another 2000-character text field, the same size as the one above and likewise unparsed
		/// by this class.
		/// </summary>
		[MaxLength(2000)]
		[Column("MECANICOS_FLYCHAT")]
		public string MecanicosFlychat { get; set; }
		
		[Column("ENVIA_EMAIL_APROVADO_PAYHUB")]
		public char? EnviaEmailAprovadoPayhub { get; set; }
		
		[Column("ENVIA_EMAIL_REJEITADO_PAYHUB")]
		public char? EnviaEmailRejeitadoPayhub { get; set; }
		
		[Column("NAO_PERMITE_LANC_MSM_CONTA")]
		public char? NaoPermiteLancMsmConta { get; set; }
		
		/// <summary>
		/// User, password and URL are three independent strings, each capped at 100 characters.
		/// </summary>
		[MaxLength(100)]
		[Column("INFOCAR_USUARIO")]
		public string InfocarUsuario { get; set; }
		
		[MaxLength(100)]
		[Column("INFOCAR_SENHA")]
		public string InfocarSenha { get; set; }
		
		[MaxLength(100)]
		[Column("INFOCAR_URL")]
		public string InfocarUrl { get; set; }
		
		[MaxLength(500)]
		[Column("SITUACAO_VEICULO_FLYCHAT")]
		public string SituacaoVeiculoFlychat { get; set; }
		
		/// <summary>
		/// An environment selector stored as int?, like NfeAmbiente. It carries its own value.
		/// </summary>
		[Column("AMBIENTE_QRLINX")]
		public int? AmbienteQrlinx { get; set; }
		
		[Column("INTEGRA_IRDESPNOTA_CP")]
		public char? IntegraIrdespnotaCp { get; set; }
		
		[MaxLength(200)]
		[Column("URL_TOPMOTIVE")]
		public string UrlTopmotive { get; set; }
		
		[MaxLength(400)]
		[Column("PAR_LOGIN_TOPMOTIVE")]
		public string ParLoginTopmotive { get; set; }
		
		[Column("INTEGRACAO_GALRAREN")]
		public char? IntegracaoGalraren { get; set; }
		
		/// <summary>
		/// URL, user and password strings capped at 200, 50 and 50 characters.
		/// </summary>
		[MaxLength(200)]
		[Column("GALRAREN_URL")]
		public string GalrarenUrl { get; set; }
		
		[MaxLength(50)]
		[Column("GALRAREN_USER")]
		public string GalrarenUser { get; set; }
		
		[MaxLength(50)]
		[Column("GALRAREN_PWD")]
		public string GalrarenPwd { get; set; }
		
		/// <summary>
		/// The identifier is int?, while the user, token and URL strings beside it are capped at 50
		/// characters each.
		/// </summary>
		[Column("EQUALS_ID_CLIENTE")]
		public int? EqualsIdCliente { get; set; }
		
		[Column("EQUALS_INTEGRACAO")]
		public char? EqualsIntegracao { get; set; }
		
		[MaxLength(50)]
		[Column("EQUALS_USUARIO")]
		public string EqualsUsuario { get; set; }
		
		[MaxLength(50)]
		[Column("EQUALS_TOKEN")]
		public string EqualsToken { get; set; }
		
		[MaxLength(50)]
		[Column("EQUALS_URL")]
		public string EqualsUrl { get; set; }
		
		[MaxLength(150)]
		[Column("EQUALS_DIRETORIO_CSV")]
		public string EqualsDiretorioCsv { get; set; }
		
		[Column("INFOCAR_SOL_PDF_AVA")]
		public char? InfocarSolPdfAva { get; set; }
		
		[Column("INFOCAR_SOL_PDF_SEG")]
		public char? InfocarSolPdfSeg { get; set; }
		
		/// <summary>
		/// A long? identifier, so it holds values beyond int's range. Leading zeros are not kept.
		/// </summary>
		[Column("NOSSO_CODIGO_GALRAREN")]
		public long? NossoCodigoGalraren { get; set; }
		
		[MaxLength(50)]
		[Column("USER_ID_DOME")]
		public string UserIdDome { get; set; }
		
		[MaxLength(50)]
		[Column("ACESSKEY_DOME")]
		public string AcesskeyDome { get; set; }
		
		[Column("AMBIENTE_DOME")]
		public char? AmbienteDome { get; set; }
		
		/// <summary>
		/// The activation date and the active flag are independent. Clearing the flag leaves the
		/// date as it was.
		/// </summary>
		[Column("DATA_ATIVACAO_DOME")]
		public DateTime? DataAtivacaoDome { get; set; }
		
		[Column("ATIVO_DOME")]
		public char? AtivoDome { get; set; }
		
		[Column("CONTROLA_MULTI_EMISSOES")]
		public char? ControlaMultiEmissoes { get; set; }
		
		[Column("USAR_INTEGRACAO_WMS")]
		public char? UsarIntegracaoWms { get; set; }
		
		/// <summary>
		/// Unlike PortEmail, this port is a string of up to six characters, so non-digit text
		/// passes validation. The address beside it allows 20 characters.
		/// </summary>
		[MaxLength(6)]
		[Column("PORTA_WMS")]
		public string PortaWms { get; set; }
		
		[MaxLength(20)]
		[Column("IP_WMS")]
		public string IpWms { get; set; }
		
		[Column("MODELO_NF_EL")]
		public int? ModeloNfEl { get; set; }
		
		[Column("INTEGRACAO_EL")]
		public char? IntegracaoEl { get; set; }
		
		/// <summary>
		/// Capped at 100 characters, smaller than the 200 used by most other URL properties here.
		/// </summary>
		[MaxLength(100)]
		[Column("RAIO_X_URL")]
		public string RaioXUrl { get; set; }
		
		[Column("AMBIENTE_RENAVE")]
		public int? AmbienteRenave { get; set; }
		
		[Column("AMBIENTE_OPENBANKING")]
		public int? AmbienteOpenbanking { get; set; }
		
		/// <summary>
		/// Five directories share the 150-character cap. Each is set and validated on its own, with
		/// no check that they differ.
		/// </summary>
		[MaxLength(150)]
		[Column("DIR_CONSUMO_XML_EL")]
		public string DirConsumoXmlEl { get; set; }
		
		[MaxLength(150)]
		[Column("DIR_BACKUP_XML_EL")]
		public string DirBackupXmlEl { get; set; }
		
		[MaxLength(150)]
		[Column("DIR_CONSUMO_XML_ALTERADO_EL")]
		public string DirConsumoXmlAlteradoEl { get; set; }
		
		[MaxLength(150)]
		[Column("DIRETORIO_ERRO_EL")]
		public string DiretorioErroEl { get; set; }
		
		[MaxLength(150)]
		[Column("DIRETORIO_SPED_EL")]
		public string DiretorioSpedEl { get; set; }
		
		/// <summary>
		/// A third certificate path and password pair, with the same 40- and 255-character caps as
		/// PathCertificado and PasswordCertificado.
		/// </summary>
		[MaxLength(40)]
		[Column("PASSWORD_CERTIFICADO_RENAVE")]
		public string PasswordCertificadoRenave { get; set; }
		
		[MaxLength(255)]
		[Column("PATH_CERTIFICADO_RENAVE")]
		public string PathCertificadoRenave { get; set; }
		
		[Column("DIAS_MANUSEIO_LINXCOMMERCE")]
		public int? DiasManuseioLinxcommerce { get; set; }
		
		[Column("PRAZO_RETIRADA_LINXCOMMERCE")]
		public int? PrazoRetiradaLinxcommerce { get; set; }
		
		[Column("USA_INTEGRACAO_LINXCOMMERCE")]
		public char? UsaIntegracaoLinxcommerce { get; set; }
		
		[Column("ENVIO_CLIENTE_LINXCOMMERCE")]
		public char? EnvioClienteLinxcommerce { get; set; }
		
		[Column("RETIRA_LOJA_LINXCOMMERCE")]
		public char? RetiraLojaLinxcommerce { get; set; }
		
		/// <summary>
		/// Both thresholds are decimal?, so monetary limits compare exactly. Null means no value
		/// was stored.
		/// </summary>
		[Column("VAL_OBRIGA_IDENTIF_NFCE")]
		public decimal? ValObrigaIdentifNfce { get; set; }
		
		[Column("VAL_OBRIGA_EMISSAO_NFE")]
		public decimal? ValObrigaEmissaoNfe { get; set; }
		
		[Column("PERMITE_ALTERAR_ENDERECO_NF")]
		public char? PermiteAlterarEnderecoNf { get; set; }
		
		[Column("VENDE_VEI_INACABADO")]
		public char? VendeVeiInacabado { get; set; }
		
		[Column("UTILIZA_INT_CTRL_STOCK")]
		public char? UtilizaIntCtrlStock { get; set; }
		
		[Column("OPERADOR_CTRL_STOCK")]
		public int? OperadorCtrlStock { get; set; }
		
		[MaxLength(200)]
		[Column("URL_API_MELVELIN_PUBLICA")]
		public string UrlApiMelveLinPublica { get; set; }
		
		/// <summary>
		/// Nothing in this class updates DtaAlteracao when other properties change. It holds
		/// whatever was last assigned.
		/// </summary>
		[Column("DTA_ALTERACAO")]
		public DateTime? DtaAlteracao { get; set; }
		
		/// <summary>
		/// Yet another certificate path and password pair, stored apart from the others so each can
		/// point to a different file.
		/// </summary>
		[MaxLength(255)]
		[Column("PATH_CERTIFICADO_GNRE")]
		public string PathCertificadoGnre { get; set; }
		
		[MaxLength(40)]
		[Column("PASSWORD_CERTIFICADO_GNRE")]
		public string PasswordCertificadoGnre { get; set; }
		
		[Column("PIS_COFINS_NFDESP_CONCILIADOR")]
		public char? PisCofinsNfdespConciliador { get; set; }
		
		[Column("TIPO_CC_CTB_IMP_OS")]
		public char? TipoCcCtbImpOs { get; set; }
		
		[Column("SOLICITA_FATURAS")]
		public char? SolicitaFaturas { get; set; }
		
		[Column("IMPRIME_NFAJUSTE_SAIDA")]
		public char? ImprimeNfajusteSaida { get; set; }
		
		/// <summary>
		/// Another unitless int?. The class gives no default, so null is what a new instance holds.
		/// </summary>
		[Column("TEMPO_MAX_RETORNO_SEFAZ")]
		public int? TempoMaxRetornoSefaz { get; set; }
		
		[Column("MAXIMO_LINHAS_SERVICO_NFSE")]
		public int? MaximoLinhasServicoNfse { get; set; }
		
		[Column("USA_POSCONECT")]
		public char? UsaPosconect { get; set; }
		
		/// <summary>
		/// Key strings are capped at 150 characters here. The condition numbers after them are
		/// unchecked int? values.
		/// </summary>
		[MaxLength(150)]
		[Column("KEY_POSCONECT")]
		public string KeyPosconect { get; set; }
		
		[Column("CONDICAO_PAGCRE_POSCONECT")]
		public int? CondicaoPagcrePosconect { get; set; }
		
		[Column("CONDICAO_PAGDEB_POSCONECT")]
		public int? CondicaoPagdebPosconect { get; set; }
		
		[Column("UTILIZA_PROC_APROVA_USADO")]
		public char? UtilizaProcAprovaUsado { get; set; }
		
		[Column("OBRIGA_APROV_UTILIZ_TRANSAC")]
		public char? ObrigaAprovUtilizTransac { get; set; }
		
		/// <summary>
		/// Up to 200 characters of free text. The flag just above does not require it to be filled.
		/// </summary>
		[MaxLength(200)]
		[Column("TRANSACAO_APROV_UTILIZACAO")]
		public string TransacaoAprovUtilizacao { get; set; }
		
		[Column("AMBIENTE_POSCONECT")]
		public int? AmbientePosconect { get; set; }
		
		[Column("EMPRESA_REVENDA_MATRIZ")]
		public char? EmpresaRevendaMatriz { get; set; }
		
		[MaxLength(200)]
		[Column("LOCAL_IMG_LOGO_DANFE")]
		public string LocalImgLogoDanfe { get; set; }
		
		/// <summary>
		/// A 60-character text limit. The earlier ImpMarcaAguaNotas flag is a separate value and
		/// does not depend on this one.
		/// </summary>
		[MaxLength(60)]
		[Column("TEXTO_MARCA_DAGUA")]
		public string TextoMarcaDagua { get; set; }
		
		[Column("TIMEOUT_QRLINX")]
		public int? TimeoutQrlinx { get; set; }
		
		[Column("USA_MOV_CENTRO_CUSTO")]
		public char? UsaMovCentroCusto { get; set; }
		
		[Column("APROVACAO_NOVO_PRODUTO")]
		public char? AprovacaoNovoProduto { get; set; }
		
		[Column("APROVACAO_NOVO_SERVICO")]
		public char? AprovacaoNovoServico { get; set; }
		
		[Column("CONDICAO_PAGAD_POSCONECT")]
		public int? CondicaoPagadPosconect { get; set; }
		
		[Column("SUBIR_APROVACOES")]
		public char? SubirAprovacoes { get; set; }
		
		[Column("CALCULA_FUNRURAL")]
		public char? CalculaFunrural { get; set; }
		
		/// <summary>
		/// The three rates are independent double? values. No sum or range is enforced, and null
		/// for one does not affect the others.
		/// </summary>
		[Column("INSS_FUNRURAL")]
		public double? InssFunrural { get; set; }
		
		[Column("RAT_FUNRURAL")]
		public double? RatFunrural { get; set; }
		
		[Column("SENAR_FUNRURAL")]
		public double? SenarFunrural { get; set; }
		
		[Column("UTILIZA_PROC_APROVA_ZERO")]
		public char? UtilizaProcAprovaZero { get; set; }
		
		/// <summary>
		/// Both identifiers are strings capped at 150 characters, validated only for length.
		/// </summary>
		[MaxLength(150)]
		[Column("ACCOUNT_ID_POSCONECT")]
		public string AccountIdPosconect { get; set; }
		
		[MaxLength(150)]
		[Column("PUBLIC_KEY_POSCONECT")]
		public string PublicKeyPosconect { get; set; }
		
		[Column("DIAS_ENVIO_RETRO_EQUALS")]
		public int? DiasEnvioRetroEquals { get; set; }
		
		/// <summary>
		/// On a nullable type like this, Required would reject null. On the non-nullable types
		/// above, it cannot reject anything.
		/// </summary>
		[Column("GERA_NFSE_APOS_NFCE")]
		public char? GeraNfseAposNfce { get; set; }
	}
}
