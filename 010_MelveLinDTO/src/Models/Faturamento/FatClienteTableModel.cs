/*
 * Holds one client row as a flat set of properties whose attributes do two jobs. Column gives each
 * property's database column name, and Required, Range and MaxLength give rules that the
 * DataAnnotations Validator checks when asked. The class has no methods, constructors or shared
 * state, so nothing runs and no call order applies until a caller validates or maps an instance.
 * Non-nullable int and char properties always hold a value, 0 or '\0' by default. Nullable ones
 * start as null, which stands for an absent column value. Strings also start as null, which
 * MaxLength accepts. Validator.TryValidateObject checks only Required unless validateAllProperties
 * is true, so Range and MaxLength are skipped in that default call.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Faturamento
{
  /// <summary>
  /// The class is public with the implicit parameterless constructor, so a mapper or serializer can
  /// create it empty and fill properties one at a time. No property reads or sets another.
  /// </summary>
  public class FatClienteTableModel
  {
    /// <summary>
    /// Range compares the int inclusively: 0 and 99999999 pass, 100000000 fails with the given
    /// message, and so does -1, though the message speaks only of digits. Required cannot fail on
    /// an int, which is never null, so an unset Cliente is 0 and passes both checks.
    /// </summary>
    [Required]
    [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
    [Column("CLIENTE")]
    public int Cliente { get; set; }

    /// <summary>
    /// MaxLength counts string characters, so 70 characters pass and 71 fail. Required rejects null
    /// and, because AllowEmptyStrings is false by default, also "" and whitespace-only text.
    /// </summary>
    [Required]
    [MaxLength(70)]
    [Column("NOME")]
    public string Nome { get; set; }

    /// <summary>
    /// Fisjur, Clifor, SituacaoCredito and Tipocli are non-nullable chars, so Required finds a
    /// value in each whatever it is. A freshly created object holds '\0' in all four and still
    /// passes validation.
    /// </summary>
    [Required]
    [Column("FISJUR")]
    public char Fisjur { get; set; }

    [Required]
    [Column("CLIFOR")]
    public char Clifor { get; set; }

    [Required]
    [Column("SITUACAO_CREDITO")]
    public char SituacaoCredito { get; set; }

    [Required]
    [Column("TIPOCLI")]
    public char Tipocli { get; set; }

    /// <summary>
    /// An optional string: null passes MaxLength, and the 10-character limit applies only when a
    /// value is present, so an 11-character value fails.
    /// </summary>
    [MaxLength(10)]
    [Column("TIPOVIA_ENTREGA")]
    public string TipoviaEntrega { get; set; }

    [MaxLength(10)]
    [Column("TIPOVIA_COBRANCA")]
    public string TipoviaCobranca { get; set; }

    /// <summary>
    /// This int? and the similar ones below carry only Column, so null, zero and negative values
    /// all pass validation. Null keeps "no value" apart from 0.
    /// </summary>
    [Column("USUARIO")]
    public int? Usuario { get; set; }

    [Column("CATEGORIA")]
    public int? Categoria { get; set; }

    /// <summary>
    /// A char? holds one UTF-16 code unit or null, so "not set" stays distinct from every character
    /// value, which a plain char could not express.
    /// </summary>
    [Column("PRODUTOR_RURAL")]
    public char? ProdutorRural { get; set; }

    /// <summary>
    /// The *_ENTREGA text properties and the *_COBRANCA ones after them use matching limits of 70,
    /// 60, 50, 50 and 2, so a value that fits one block also fits the other.
    /// </summary>
    [MaxLength(70)]
    [Column("LOGRADOURO_ENTREGA")]
    public string LogradouroEntrega { get; set; }

    [MaxLength(60)]
    [Column("COMPLEMENTO_ENTREGA")]
    public string ComplementoEntrega { get; set; }

    [MaxLength(50)]
    [Column("BAIRRO_ENTREGA")]
    public string BairroEntrega { get; set; }

    [MaxLength(50)]
    [Column("MUNICIPIO_ENTREGA")]
    public string MunicipioEntrega { get; set; }

    /// <summary>
    /// MaxLength(2) sets no minimum: "", a single letter and two letters pass, while a
    /// three-character value fails.
    /// </summary>
    [MaxLength(2)]
    [Column("UF_ENTREGA")]
    public string UfEntrega { get; set; }

    [MaxLength(70)]
    [Column("LOGRADOURO_COBRANCA")]
    public string LogradouroCobranca { get; set; }

    [MaxLength(60)]
    [Column("COMPLEMENTO_COBRANCA")]
    public string ComplementoCobranca { get; set; }

    [MaxLength(50)]
    [Column("BAIRRO_COBRANCA")]
    public string BairroCobranca { get; set; }

    [MaxLength(50)]
    [Column("MUNICIPIO_COBRANCA")]
    public string MunicipioCobranca { get; set; }

    [MaxLength(2)]
    [Column("UF_COBRANCA")]
    public string UfCobranca { get; set; }

    [Column("ENDERECO_MALA")]
    public int? EnderecoMala { get; set; }

    [Column("ENDERECO_COBRANCA")]
    public int? EnderecoCobranca { get; set; }

    [Column("RAMAL")]
    public int? Ramal { get; set; }

    /// <summary>
    /// Amounts in decimal? keep base-10 fractions exact, so 0.10m + 0.20m is exactly 0.30m, unlike
    /// the double? percentage properties further down.
    /// </summary>
    [Column("SALDO_ANTERIOR_PAGAR")]
    public decimal? SaldoAnteriorPagar { get; set; }

    [Column("SALDO_ANTERIOR_RECEBER")]
    public decimal? SaldoAnteriorReceber { get; set; }

    [MaxLength(40)]
    [Column("INFLUENCIA_COMPRA1")]
    public string InfluenciaCompra1 { get; set; }

    /// <summary>
    /// Telefone, and likewise Celular and Fax, is held as a long?, so its digits are a number. A
    /// leading zero is not kept (0123 reads back as 123), and no separators can be stored.
    /// </summary>
    [Column("TELEFONE")]
    public long? Telefone { get; set; }

    [Required]
    [Column("BLOQUEIO_CREDITO")]
    public char BloqueioCredito { get; set; }

    [Column("CLASSIFICACAO_ABC")]
    public char? ClassificacaoAbc { get; set; }

    /// <summary>
    /// Unlike ClassificacaoAbc just above, which is a single char?, this is a string of up to two
    /// characters, so a two-character value fits here but not there.
    /// </summary>
    [MaxLength(2)]
    [Column("CLASSIFICACAO_ABC_RENNOTIA")]
    public string ClassificacaoAbcRennotia { get; set; }

    [Column("CONCEITO")]
    public char? Conceito { get; set; }

    [MaxLength(10)]
    [Column("CAIXA_POSTAL")]
    public string CaixaPostal { get; set; }

    [Column("CELULAR")]
    public long? Celular { get; set; }

    /// <summary>
    /// No attribute orders this date against the other Dta* properties, so DtaPrimeiraFatura
    /// earlier than DtaCadastro, for example, still passes. The DateTime Kind is whatever the
    /// caller or mapper assigns.
    /// </summary>
    [Column("DTA_CADASTRO")]
    public DateTime? DtaCadastro { get; set; }

    [Column("DTA_MAIOR_FATURA")]
    public DateTime? DtaMaiorFatura { get; set; }

    /// <summary>
    /// The DDD_* values sit in their own int? properties apart from Telefone, Celular and Fax. Each
    /// pair is set and nulled independently, and nothing checks that both are present together.
    /// </summary>
    [Column("DDD_TELEFONE")]
    public int? DddTelefone { get; set; }

    [Column("DTA_ULTIMO_MOVIMENTO")]
    public DateTime? DtaUltimoMovimento { get; set; }

    [Column("DTA_ULTIMA_FATURA")]
    public DateTime? DtaUltimaFatura { get; set; }

    /// <summary>
    /// MaxLength(150) is the only check on this text, and no e-mail format attribute is applied, so
    /// any string up to 150 characters passes.
    /// </summary>
    [MaxLength(150)]
    [Column("E_MAIL_TRABALHO")]
    public string EMailTrabalho { get; set; }

    [MaxLength(150)]
    [Column("E_MAIL_CASA")]
    public string EMailCasa { get; set; }

    [Column("FAX")]
    public long? Fax { get; set; }

    [Column("DDD_CELULAR")]
    public int? DddCelular { get; set; }

    [Column("DEBITOS")]
    public decimal? Debitos { get; set; }

    [Column("VAL_PRIMEIRA_FATURA")]
    public decimal? ValPrimeiraFatura { get; set; }

    [Column("DTA_INICIO_ATIVIDADES")]
    public DateTime? DtaInicioAtividades { get; set; }

    [Column("DTA_APROVACAO_CREDITO")]
    public DateTime? DtaAprovacaoCredito { get; set; }

    [Column("DTA_PRIMEIRA_FATURA")]
    public DateTime? DtaPrimeiraFatura { get; set; }

    [Column("VAL_MAIOR_COMPRA")]
    public decimal? ValMaiorCompra { get; set; }

    [Column("VAL_ULTIMA_COMPRA")]
    public decimal? ValUltimaCompra { get; set; }

    [Column("VAL_MAIOR_FATURA")]
    public decimal? ValMaiorFatura { get; set; }

    [MaxLength(70)]
    [Column("FANTASIA")]
    public string Fantasia { get; set; }

    [Column("VAL_ULTIMA_FATURA")]
    public decimal? ValUltimaFatura { get; set; }

    [MaxLength(40)]
    [Column("INFLUENCIA_COMPRA2")]
    public string InfluenciaCompra2 { get; set; }

    [Column("ISENTAR_ISS")]
    public char? IsentarIss { get; set; }

    /// <summary>
    /// No Range is set, so validation accepts a negative or zero limit as readily as a positive
    /// one.
    /// </summary>
    [Column("LIMITE_CREDITO")]
    public decimal? LimiteCredito { get; set; }

    [MaxLength(100)]
    [Column("OBSERVACAO")]
    public string Observacao { get; set; }

    [Column("RECEBE_EMAIL")]
    public char? RecebeEmail { get; set; }

    [Column("RECEBE_MALADIRETA")]
    public char? RecebeMaladireta { get; set; }

    [Column("ORIGEM")]
    public char? Origem { get; set; }

    [Column("CODIGO_CLIENTE_FILIAL")]
    public int? CodigoClienteFilial { get; set; }

    [Column("REGIAO")]
    public int? Regiao { get; set; }

    /// <summary>
    /// The Pct* properties use double?, so a value like 0.1 is stored as a binary approximation.
    /// Compare such values with a tolerance rather than ==.
    /// </summary>
    [Column("PCT_DESCONTO")]
    public double? PctDesconto { get; set; }

    [Column("NUMERO_COBRANCA")]
    public int? NumeroCobranca { get; set; }

    [Column("NUMERO_ENTREGA")]
    public int? NumeroEntrega { get; set; }

    [Column("PRECO_GARANTIA_PECAS")]
    public char? PrecoGarantiaPecas { get; set; }

    [Column("CALCULA_ICMRET_VENDA_DE")]
    public char? CalculaIcmretVendaDe { get; set; }

    [Column("DDD_FAX")]
    public int? DddFax { get; set; }

    [Column("RAMAL_FAX")]
    public int? RamalFax { get; set; }

    [Column("TIPO_COBRANCA")]
    public char? TipoCobranca { get; set; }

    [MaxLength(40)]
    [Column("AVALISTA")]
    public string Avalista { get; set; }

    [Column("DTA_ULTIMA_ALTERACAO")]
    public DateTime? DtaUltimaAlteracao { get; set; }

    [Column("TITULO_PREVISAO")]
    public char? TituloPrevisao { get; set; }

    [MaxLength(20)]
    [Column("COD_ATIV_SERVICO_MUNIC")]
    public string CodAtivServicoMunic { get; set; }

    [Required]
    [Column("COBRA_TAXA")]
    public char CobraTaxa { get; set; }

    [Column("SEGMENTO")]
    public int? Segmento { get; set; }

    [Column("CLIENTE_ESTRANGEIRO")]
    public char? ClienteEstrangeiro { get; set; }

    [Column("TRANSPORTADORA")]
    public char? Transportadora { get; set; }

    [Column("HORARIO_COLETA")]
    public double? HorarioColeta { get; set; }

    [MaxLength(70)]
    [Column("MAILING")]
    public string Mailing { get; set; }

    [MaxLength(10)]
    [Column("CODIGO_ORGID")]
    public string CodigoOrgid { get; set; }

    [MaxLength(40)]
    [Column("CODIGO_TPID")]
    public string CodigoTpid { get; set; }

    [MaxLength(20)]
    [Column("CODIGO_UNIDADE_OPERACIONAL")]
    public string CodigoUnidadeOperacional { get; set; }

    [Column("CLIENTE_VIP")]
    public char? ClienteVip { get; set; }

    [Column("USU_INDICOU_VIP")]
    public int? UsuIndicouVip { get; set; }

    [Column("DTA_INDICACAO_VIP")]
    public DateTime? DtaIndicacaoVip { get; set; }

    [Column("DTA_INCLUSAO_ESPECIAL")]
    public DateTime? DtaInclusaoEspecial { get; set; }

    [Column("CLIENTE_SINCRONIZACAO")]
    public int? ClienteSincronizacao { get; set; }

    [Column("ENQUADRADO_NO_SIMPLES")]
    public char? EnquadradoNoSimples { get; set; }

    [Column("NUMERO_TRANSPORTADORA")]
    public int? NumeroTransportadora { get; set; }

    [Column("TRANSP_AEREO")]
    public char? TranspAereo { get; set; }

    [Column("TRANSP_RODOVIARIO")]
    public char? TranspRodoviario { get; set; }

    [Column("TRANSP_MARITIMO")]
    public char? TranspMaritimo { get; set; }

    [Column("RETER_INSS")]
    public char? ReterInss { get; set; }

    [Column("ICMS_COMO_DESCONTO")]
    public char? IcmsComoDesconto { get; set; }

    [Column("SISTEMATICA")]
    public char? Sistematica { get; set; }

    [Column("DTA_CADASTRO_SISTEMATICA")]
    public DateTime? DtaCadastroSistematica { get; set; }

    [Column("DISPONIBILIDADE_CREDITO")]
    public char? DisponibilidadeCredito { get; set; }

    [MaxLength(50)]
    [Column("DISPONIBILIDADE_CREDITO_OUT")]
    public string DisponibilidadeCreditoOut { get; set; }

    /// <summary>
    /// The five Fp* char? flags are independent of one another, so any combination passes,
    /// including all null or all set.
    /// </summary>
    [Column("FP_AVISTA")]
    public char? FpAvista { get; set; }

    [Column("FP_LEASING")]
    public char? FpLeasing { get; set; }

    [Column("FP_CDC")]
    public char? FpCdc { get; set; }

    [Column("FP_FINAME")]
    public char? FpFiname { get; set; }

    [Column("FP_CONSORCIO")]
    public char? FpConsorcio { get; set; }

    [Column("GRAU_DIF_APROV_CRED")]
    public char? GrauDifAprovCred { get; set; }

    [Column("GARANTIA_EST")]
    public char? GarantiaEst { get; set; }

    [Column("CONTRATO_MANUT")]
    public char? ContratoManut { get; set; }

    [Column("OFICINA_PROPRIA")]
    public char? OficinaPropria { get; set; }

    [Column("ESTOQUE_PROPRIO")]
    public char? EstoqueProprio { get; set; }

    [Column("REVISAO")]
    public char? Revisao { get; set; }

    [Column("SEGURO_RENNOTIA")]
    public char? SeguroRennotia { get; set; }

    [Column("SEGURO_OUT")]
    public char? SeguroOut { get; set; }

    /// <summary>
    /// No Range bounds this count, so 0 and negative values pass validation.
    /// </summary>
    [Column("QTD_SEGURADOS")]
    public int? QtdSegurados { get; set; }

    [Column("BOLSAO")]
    public char? Bolsao { get; set; }

    [Column("CODIGO_PAIS")]
    public int? CodigoPais { get; set; }

    [MaxLength(60)]
    [Column("NOME_PAIS")]
    public string NomePais { get; set; }

    [MaxLength(50)]
    [Column("HOME_PAGE")]
    public string HomePage { get; set; }

    [MaxLength(100)]
    [Column("DESC_OPERACOES")]
    public string DescOperacoes { get; set; }

    [Column("DTA_CONFIRMACAO")]
    public DateTime? DtaConfirmacao { get; set; }

    [Column("PECAS_GENUINAS_MB")]
    public int? PecasGenuinasMb { get; set; }

    [Column("RENOV")]
    public char? Renov { get; set; }

    [Column("TREINAMENTO_OPERACAO")]
    public char? TreinamentoOperacao { get; set; }

    [Column("AVALIACAO_ATEND_OFICINA")]
    public char? AvaliacaoAtendOficina { get; set; }

    [Column("ACEITA_CONTATADO")]
    public char? AceitaContatado { get; set; }

    [Column("CLIENTE_FORD")]
    public long? ClienteFord { get; set; }

    [Column("COD_ARI")]
    public long? CodAri { get; set; }

    [Column("COD_ATIV_ECO_ANP")]
    public int? CodAtivEcoAnp { get; set; }

    [Column("COD_INSTALACAO_ANP")]
    public int? CodInstalacaoAnp { get; set; }

    [Column("MIDIA_TV_RENNOTIA")]
    public char? MidiaTvRennotia { get; set; }

    [Column("MIDIA_INTERNET_RENNOTIA")]
    public char? MidiaInternetRennotia { get; set; }

    [Column("MIDIA_REVISTAS_RENNOTIA")]
    public char? MidiaRevistasRennotia { get; set; }

    [Column("MIDIA_JORNAIS_RENNOTIA")]
    public char? MidiaJornaisRennotia { get; set; }

    [Column("MIDIA_RADIO_RENNOTIA")]
    public char? MidiaRadioRennotia { get; set; }

    [Column("MIDIA_OUTROS_RENNOTIA")]
    public char? MidiaOutrosRennotia { get; set; }

    [MaxLength(40)]
    [Column("MIDIA_OUTROS_DESC_RENNOTIA")]
    public string MidiaOutrosDescRennotia { get; set; }

    /// <summary>
    /// A 401-character note fails validation rather than being shortened, because MaxLength only
    /// reports on a value and never changes it.
    /// </summary>
    [MaxLength(400)]
    [Column("OBS_ENTREVISTA_CONS_RENNOTIA")]
    public string ObsEntrevistaConsRennotia { get; set; }

    [Column("DTA_ENTREVISTA_CONS_RENNOTIA")]
    public DateTime? DtaEntrevistaConsRennotia { get; set; }

    /// <summary>
    /// Inclusive range 0 to 999999: 999999 passes and 1000000 fails. As with Cliente, an unset
    /// value is 0, which both Required and Range accept.
    /// </summary>
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA_ORIGEM")]
    public int EmpresaOrigem { get; set; }

    /// <summary>
    /// Range 0 to 99 inclusive: 99 passes, 100 fails with the 2-digit message, and -5 fails too,
    /// although it has one digit.
    /// </summary>
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA_ORIGEM")]
    public int RevendaOrigem { get; set; }

    [Column("ENVIADO_H3S")]
    public char? EnviadoH3s { get; set; }

    [Column("GRUPO_CLIENTE")]
    public int? GrupoCliente { get; set; }

    [Column("ACEITA_SMS")]
    public char? AceitaSms { get; set; }

    [Column("PAIS_CELULAR")]
    public int? PaisCelular { get; set; }

    /// <summary>
    /// The seven Atributo* ints have no Range, so any int or null passes. AtributoOutrosDesc holds
    /// up to 40 characters of text alongside them.
    /// </summary>
    [Column("ATRIBUTO_ESTILO")]
    public int? AtributoEstilo { get; set; }

    [Column("ATRIBUTO_CONFORTO")]
    public int? AtributoConforto { get; set; }

    [Column("ATRIBUTO_DESEMPENHO")]
    public int? AtributoDesempenho { get; set; }

    [Column("ATRIBUTO_PRECO")]
    public int? AtributoPreco { get; set; }

    [Column("ATRIBUTO_DESIGN")]
    public int? AtributoDesign { get; set; }

    [Column("ATRIBUTO_SEGURANCA")]
    public int? AtributoSeguranca { get; set; }

    [Column("ATRIBUTO_OUTROS")]
    public int? AtributoOutros { get; set; }

    [MaxLength(40)]
    [Column("ATRIBUTO_OUTROS_DESC")]
    public string AtributoOutrosDesc { get; set; }

    [Column("VEI_PREFERIDO_SEDAN")]
    public char? VeiPreferidoSedan { get; set; }

    [Column("VEI_PREFERIDO_AMG")]
    public char? VeiPreferidoAmg { get; set; }

    [Column("VEI_PREFERIDO_ALLROAD")]
    public char? VeiPreferidoAllroad { get; set; }

    [Column("VEI_PREFERIDO_ROADSTER")]
    public char? VeiPreferidoRoadster { get; set; }

    [Column("VEI_PREFERIDO_COUPE")]
    public char? VeiPreferidoCoupe { get; set; }

    [Column("VEI_PREFERIDO_SPORTOURER")]
    public char? VeiPreferidoSportourer { get; set; }

    /// <summary>
    /// At 2000 characters this is the largest text limit in the class. Null passes, and so does "",
    /// since MaxLength does not count missing text.
    /// </summary>
    [MaxLength(2000)]
    [Column("PARECER_CREDITO")]
    public string ParecerCredito { get; set; }

    [Column("DTA_ULTIMA_CLASSIFICACAO")]
    public DateTime? DtaUltimaClassificacao { get; set; }

    [Column("RETER_IR")]
    public char? ReterIr { get; set; }

    [Column("POLITICA_PRECO")]
    public int? PoliticaPreco { get; set; }

    [Column("CLIENTE_TITULAR")]
    public int? ClienteTitular { get; set; }

    [Column("TIPO_DEPENDENTE")]
    public char? TipoDependente { get; set; }

    [Column("FONE_PRINCIPAL")]
    public char? FonePrincipal { get; set; }

    [Column("IMPRIMIR_LIQUIDO_NF")]
    public char? ImprimirLiquidoNf { get; set; }

    [Column("ENVIADO_SERASA")]
    public char? EnviadoSerasa { get; set; }

    [Column("OBS_ISS_RETIDO")]
    public int? ObsIssRetido { get; set; }

    [Column("NOTA_SOMENTE_XML")]
    public char? NotaSomenteXml { get; set; }

    /// <summary>
    /// No Range bounds this double?, so values below 0 or above 100 pass, as do NaN and the
    /// infinities, which a double can hold.
    /// </summary>
    [Column("PCT_ISSQN_RETIDO")]
    public double? PctIssqnRetido { get; set; }

    [Column("PROCON")]
    public char? Procon { get; set; }

    [MaxLength(60)]
    [Column("TWITTER")]
    public string Twitter { get; set; }

    [MaxLength(60)]
    [Column("FACEBOOK")]
    public string Facebook { get; set; }

    [Column("CADEIRANTE")]
    public char? Cadeirante { get; set; }

    /// <summary>
    /// Seven Contato* day flags follow, each an independent char?. No attribute requires any of
    /// them, or requires that they agree with the hour strings below.
    /// </summary>
    [Column("CONTATO_DOMINGO")]
    public char? ContatoDomingo { get; set; }

    [Column("CONTATO_SEGUNDA")]
    public char? ContatoSegunda { get; set; }

    [Column("CONTATO_TERCA")]
    public char? ContatoTerca { get; set; }

    [Column("CONTATO_QUARTA")]
    public char? ContatoQuarta { get; set; }

    [Column("CONTATO_QUINTA")]
    public char? ContatoQuinta { get; set; }

    [Column("CONTATO_SEXTA")]
    public char? ContatoSexta { get; set; }

    [Column("CONTATO_SABADO")]
    public char? ContatoSabado { get; set; }

    /// <summary>
    /// Five characters fit a value such as "08:30", and "8:30" fits too. No format is checked, and
    /// the start and end strings are never compared with each other.
    /// </summary>
    [MaxLength(5)]
    [Column("CONTATO_HORARIO_INI")]
    public string ContatoHorarioIni { get; set; }

    [MaxLength(5)]
    [Column("CONTATO_HORARIO_FIM")]
    public string ContatoHorarioFim { get; set; }

    [Column("INATIVO_CONSULTAS")]
    public char? InativoConsultas { get; set; }

    [Column("DTA_TRANSM_DBM")]
    public DateTime? DtaTransmDbm { get; set; }

    [Column("ENVIADO_DBM")]
    public char? EnviadoDbm { get; set; }

    [MaxLength(10)]
    [Column("COD_CLIENTE_SAP")]
    public string CodClienteSap { get; set; }

    [MaxLength(16)]
    [Column("CARTAO_FIDELIDADE_BEMATECH")]
    public string CartaoFidelidadeBematech { get; set; }

    [MaxLength(20)]
    [Column("CODIGO_ANTT")]
    public string CodigoAntt { get; set; }

    [Column("EH_ZONA_FRANCA_MANAUS")]
    public char? EhZonaFrancaManaus { get; set; }

    [MaxLength(9)]
    [Column("HOG")]
    public string Hog { get; set; }

    [Column("EMITE_CUPOM")]
    public char? EmiteCupom { get; set; }

    [Column("EMITE_NOTAS_FISCAIS")]
    public char? EmiteNotasFiscais { get; set; }

    [Column("CONSIDERA_NFE_B2B")]
    public char? ConsideraNfeB2b { get; set; }

    [Column("PCT_IR_PECA")]
    public double? PctIrPeca { get; set; }

    [Column("PCT_IR_SERVICO")]
    public double? PctIrServico { get; set; }

    [Column("CLIENTE_CITROEN")]
    public int? ClienteCitroen { get; set; }

    [Column("CLIENTE_SALES")]
    public char? ClienteSales { get; set; }

    [Column("PCT_CARGA_TRIB_MEDIA")]
    public double? PctCargaTribMedia { get; set; }

    [Column("SEPARA_TITULO")]
    public char? SeparaTitulo { get; set; }

    [Column("TIPO_TRIBUTACAO_SERVICOS")]
    public int? TipoTributacaoServicos { get; set; }

    [MaxLength(20)]
    [Column("NRO_PASSAPORTE")]
    public string NroPassaporte { get; set; }

    /// <summary>
    /// Stored as int?, so a value typed with a leading zero or a hyphen loses that form: 01234567
    /// reads back as 1234567. An 8-digit value still fits well below int.MaxValue.
    /// </summary>
    [Column("CEP_COBRANCA")]
    public int? CepCobranca { get; set; }

    [Column("CEP_ENTREGA")]
    public int? CepEntrega { get; set; }

    [Column("HOG_PER_DESC")]
    public int? HogPerDesc { get; set; }

    [Column("DTA_SERASA_RELATO")]
    public DateTime? DtaSerasaRelato { get; set; }

    [Column("COMO_ABATER_TITULOS_DEVOLUCAO")]
    public char? ComoAbaterTitulosDevolucao { get; set; }

    [Column("DTA_VALIDADE_CARTAO_HOG")]
    public DateTime? DtaValidadeCartaoHog { get; set; }

    [Column("PESSOA_POLITICAMENTE_EXPOSTA")]
    public char? PessoaPoliticamenteExposta { get; set; }

    [Column("PRODUTOR_RURAL_SEM_CONTRA_NOTA")]
    public char? ProdutorRuralSemContraNota { get; set; }

    [Column("SITUACAO_IRREGULAR")]
    public char? SituacaoIrregular { get; set; }

    [Column("DEFICIENCIA")]
    public int? Deficiencia { get; set; }

    [Column("RELACIONAMENTO_DEALER")]
    public char? RelacionamentoDealer { get; set; }

    [MaxLength(200)]
    [Column("MOTIVO_NAO_RELACAO")]
    public string MotivoNaoRelacao { get; set; }

    [Column("CONTATO_PREFERENCIAL")]
    public int? ContatoPreferencial { get; set; }

    [Column("CONTROLAR_GARAGEM")]
    public char? ControlarGaragem { get; set; }

    [Column("ENDERECO_PREFERENCIAL")]
    public int? EnderecoPreferencial { get; set; }

    [MaxLength(100)]
    [Column("PONTO_REFERENCIA_ENTREGA")]
    public string PontoReferenciaEntrega { get; set; }

    [MaxLength(100)]
    [Column("PONTO_REFERENCIA_COBRANCA")]
    public string PontoReferenciaCobranca { get; set; }

    [Column("E_MAIL_PREFERENCIAL")]
    public int? EMailPreferencial { get; set; }

    /// <summary>
    /// The profile text properties (Twitter and Facebook at 60; Linkedin, Pinterest and Instagram
    /// at 100) have only length limits, with no URL or handle format check.
    /// </summary>
    [MaxLength(100)]
    [Column("LINKEDIN")]
    public string Linkedin { get; set; }

    [MaxLength(100)]
    [Column("PINTEREST")]
    public string Pinterest { get; set; }

    [MaxLength(100)]
    [Column("INSTAGRAM")]
    public string Instagram { get; set; }

    [Column("DATA_LIMITE_CREDITO")]
    public DateTime? DataLimiteCredito { get; set; }

    [Column("PCT_IR_VEICULOS")]
    public double? PctIrVeiculos { get; set; }

    [Column("EH_MEI")]
    public char? EhMei { get; set; }

    [Column("PCT_SOMA_MEI")]
    public double? PctSomaMei { get; set; }

    [Column("POLITICA_PECAS_BALCAO")]
    public char? PoliticaPecasBalcao { get; set; }

    [Column("POLITICA_PECAS_OFICINA")]
    public char? PoliticaPecasOficina { get; set; }

    [Column("OBJETIVO_VENDA")]
    public decimal? ObjetivoVenda { get; set; }

    [Column("FIDELIDADE")]
    public int? Fidelidade { get; set; }

    [Column("PCT_IR_LUBRIFICANTES")]
    public double? PctIrLubrificantes { get; set; }

    [Column("RETEM_PIS_COFINS")]
    public char? RetemPisCofins { get; set; }

    [Column("FAIXA_SALARIAL_FAMILIAR")]
    public int? FaixaSalarialFamiliar { get; set; }

    [Column("SEGMENTO_PADRAO")]
    public int? SegmentoPadrao { get; set; }

    /// <summary>
    /// This nullable flag is separate from the Required Clifor char, and it can be null even when
    /// Clifor holds a value.
    /// </summary>
    [Column("CLIFOR_INATIVO")]
    public char? CliforInativo { get; set; }

    [Column("PCT_IR_ACESSORIO")]
    public double? PctIrAcessorio { get; set; }

    [Column("PCT_IR_COMBUSTIVEL")]
    public double? PctIrCombustivel { get; set; }

    [Column("PCT_IR_OUTROS")]
    public double? PctIrOutros { get; set; }

    [Column("INDICADOR_IE")]
    public int? IndicadorIe { get; set; }

    [Column("FORMA_CONTATO_PREFERIDA")]
    public int? FormaContatoPreferida { get; set; }

    [Column("ACEITA_ALTERACAO_XML")]
    public char? AceitaAlteracaoXml { get; set; }

    [Column("USAR_CTRL_EXPEDICAO_FCX")]
    public char? UsarCtrlExpedicaoFcx { get; set; }

    [Column("INDICATIVO_CPRB_REINF")]
    public int? IndicativoCprbReinf { get; set; }

    /// <summary>
    /// The whole text counts toward the 100-character limit, separators included, even though the
    /// name is plural.
    /// </summary>
    [MaxLength(100)]
    [Column("CODIGOS_PAGTO_IR_REINF")]
    public string CodigosPagtoIrReinf { get; set; }

    [MaxLength(100)]
    [Column("CODIGOS_PAGTO_PCC_REINF")]
    public string CodigosPagtoPccReinf { get; set; }

    [Column("TIPO_SERVICO_REINF")]
    public int? TipoServicoReinf { get; set; }

    [Column("ENVIADO_DATALAKE")]
    public char? EnviadoDatalake { get; set; }

    /// <summary>
    /// This date is set independently of the EnviadoDatalake flag just above, and the class does
    /// not keep the flag and the date in step.
    /// </summary>
    [Column("DTA_ENVIADO_DATALAKE")]
    public DateTime? DtaEnviadoDatalake { get; set; }

    [Column("INF_SOLICITACAO_SERVICO")]
    public char? InfSolicitacaoServico { get; set; }

    [MaxLength(20)]
    [Column("CODIGO_CFDF")]
    public string CodigoCfdf { get; set; }

    [Column("RELACAO_MOTIVO_NAO_RETENCAO")]
    public char? RelacaoMotivoNaoRetencao { get; set; }

    [Column("FORMA_CONTATO_VENDA")]
    public char? FormaContatoVenda { get; set; }

    [Column("FORMA_CONTATO_POS_VENDA")]
    public char? FormaContatoPosVenda { get; set; }

    /// <summary>
    /// No URL format is checked: any 150-character string passes and a 151-character one fails.
    /// </summary>
    [MaxLength(150)]
    [Column("URL_RASTREAMENTO")]
    public string UrlRastreamento { get; set; }

    [Column("CLIENTE_SELROZO")]
    public char? ClienteSelrozo { get; set; }

    [Column("CLIENTE_TRANSPORTADORA")]
    public char? ClienteTransportadora { get; set; }

    /// <summary>
    /// A plain int? with no Range, so 0 and negative values pass, here and in DiasavisoRecon.
    /// </summary>
    [Column("DIASFAT_RECON")]
    public int? DiasfatRecon { get; set; }

    [Column("DIASAVISO_RECON")]
    public int? DiasavisoRecon { get; set; }

    /// <summary>
    /// Paired with StatusEnvioAlvodor. Each field is set independently.
    /// </summary>
    [Column("DTA_ULTIMO_ENVIO_ALVODOR")]
    public DateTime? DtaUltimoEnvioAlvodor { get; set; }

    [Column("CODIGO_CLIENTE_ALVODOR")]
    public int? CodigoClienteAlvodor { get; set; }

    [Column("CLIENTE_RECAPAGEM_ALVODOR")]
    public char? ClienteRecapagemAlvodor { get; set; }

    [Column("STATUS_ENVIO_ALVODOR")]
    public char? StatusEnvioAlvodor { get; set; }

    /// <summary>
    /// This is a second send date, kept apart from DtaUltimoEnvioAlvodor above, and neither is
    /// derived from the other.
    /// </summary>
    [Column("DTA_ULTIMO_ENVIO_LC_ALVODOR")]
    public DateTime? DtaUltimoEnvioLcAlvodor { get; set; }

    /// <summary>
    /// This is only a flag. Setting it does not clear Nome, the e-mail, phone or address
    /// properties, which keep their values until a caller changes them.
    /// </summary>
    [Column("ANONIMIZADO")]
    public char? Anonimizado { get; set; }

    [MaxLength(3)]
    [Column("TIPO_TRANSACAO_OFICINA")]
    public string TipoTransacaoOficina { get; set; }

    [Column("UTILIZA_GALRAREN")]
    public char? UtilizaGalraren { get; set; }

    [Column("ID_RESHOP")]
    public int? IdReshop { get; set; }

    [Column("CUSTOMER_ID_RESHOP")]
    public int? CustomerIdReshop { get; set; }

    [Column("FORNEC_SERVICO_TERCEIRO")]
    public char? FornecServicoTerceiro { get; set; }

    [Column("NIS_OPT_IN_AD_NEWS")]
    public char? NisOptInAdNews { get; set; }

    /// <summary>
    /// Each NisOptIn* flag has its own 400-character disclaimer string. Flag and text are separate
    /// properties, so a set flag with a null disclaimer passes validation.
    /// </summary>
    [MaxLength(400)]
    [Column("NIS_OPT_IN_DISCLAIMER_AD_NEWS")]
    public string NisOptInDisclaimerAdNews { get; set; }

    [Column("NIS_OPT_IN_FINANCE")]
    public char? NisOptInFinance { get; set; }

    [MaxLength(400)]
    [Column("NIS_OPT_IN_DISCLAIMER_FINANCE")]
    public string NisOptInDisclaimerFinance { get; set; }

    [Column("ACEITA_CONTATO_FLYCHAT")]
    public char? AceitaContatoFlychat { get; set; }

    [Column("EMAIL_AUTOMATICO")]
    public char? EmailAutomatico { get; set; }

    [Column("EH_PESSOA_OBRIGADA")]
    public char? EhPessoaObrigada { get; set; }

    [Column("SERVIDOR_PUBLICO")]
    public int? ServidorPublico { get; set; }

    [Column("EH_ME")]
    public char? EhMe { get; set; }

    [Column("EH_EIRELI")]
    public char? EhEireli { get; set; }

    [Column("TITULO_UNICO_OS_GARANTIA")]
    public char? TituloUnicoOsGarantia { get; set; }

    [Column("CLIENTE_CONCORRENTE")]
    public char? ClienteConcorrente { get; set; }

    [Column("ACEITA_WHATSAPP")]
    public char? AceitaWhatsapp { get; set; }

    [Column("ACEITA_MIDIAS_SOCIAIS")]
    public char? AceitaMidiasSociais { get; set; }

    [Column("ACEITA_SISTEMAS")]
    public char? AceitaSistemas { get; set; }

    [Column("ACEITA_VIDEO")]
    public char? AceitaVideo { get; set; }

    [Column("DTA_ENVIO_SCANIA")]
    public DateTime? DtaEnvioScania { get; set; }

    [Column("POSSUI_WHATSAPP")]
    public char? PossuiWhatsapp { get; set; }

    /// <summary>
    /// A long? rather than int, so values above int.MaxValue (2,147,483,647), such as 12345678901,
    /// still fit. Because it is a number, leading zeros are not kept.
    /// </summary>
    [Column("CGCCPF")]
    public long? Cgccpf { get; set; }

    [Column("APROVA_AUTO_SERVTER")]
    public char? AprovaAutoServter { get; set; }

    /// <summary>
    /// Consent is split per channel, with EMailCasa, EMailTrab, Telefone and Celular each having an
    /// AceitaContato and an AceitaPesquisa flag. That makes eight independent char? properties, and
    /// none depends on the matching address or number being present.
    /// </summary>
    [Column("E_MAIL_CASA_ACEITA_CONTATO")]
    public char? EMailCasaAceitaContato { get; set; }

    [Column("E_MAIL_CASA_ACEITA_PESQUISA")]
    public char? EMailCasaAceitaPesquisa { get; set; }

    [Column("E_MAIL_TRAB_ACEITA_CONTATO")]
    public char? EMailTrabAceitaContato { get; set; }

    [Column("E_MAIL_TRAB_ACEITA_PESQUISA")]
    public char? EMailTrabAceitaPesquisa { get; set; }

    [Column("TELEFONE_ACEITA_CONTATO")]
    public char? TelefoneAceitaContato { get; set; }

    [Column("TELEFONE_ACEITA_PESQUISA")]
    public char? TelefoneAceitaPesquisa { get; set; }

    [Column("CELULAR_ACEITA_CONTATO")]
    public char? CelularAceitaContato { get; set; }

    [Column("CELULAR_ACEITA_PESQUISA")]
    public char? CelularAceitaPesquisa { get; set; }

    /// <summary>
    /// This flag is separate from ProdutorRural and ProdutorRuralSemContraNota, and the class does
    /// not make it depend on either.
    /// </summary>
    [Column("PRODUTOR_RURAL_OPT_FOLHAPAG")]
    public char? ProdutorRuralOptFolhapag { get; set; }
  }
}
