/*
 * Describes one flat record whose properties each map to a table column through ColumnAttribute
 * and carry validation limits through Required, MaxLength and Range. The class has no methods or
 * constructor. Values flow in and out only through auto-properties. The attributes take effect
 * only when a caller runs the DataAnnotations validator or uses a mapper that reads them. Delivery
 * and billing address columns come in pairs, and a third address block without Column attributes
 * reuses the same length limits. Members declared by FatClienteBaseModel are inherited alongside
 * these.
 */
using MelveLin.DTO.Models.Base;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// With no constructor, every instance starts at the defaults: strings and nullable values are
    /// null, each non-nullable Char is '\0', and each non-nullable int is 0. Nine properties carry
    /// Required: Nome, Fisjur, Clifor, SituacaoCredito, Tipocli, BloqueioCredito, CobraTaxa,
    /// EmpresaOrigem and RevendaOrigem. Only Nome is a reference type, so Nome is the only one that
    /// Required itself can reject.
    /// </summary>
    public class FatClienteModel : FatClienteBaseModel
    {
        /// <summary>
        /// For strings, Required rejects null, an empty string and a whitespace-only string by
        /// default, because AllowEmptyStrings is false. MaxLength(70) then rejects anything longer:
        /// a 70-character name passes and a 71-character name fails.
        /// </summary>
        [Required]
        [MaxLength(70)]
        [Column("NOME")]
        public String Nome { get; set; }

        /// <summary>
        /// Char is a value type and is never null, so Required always passes here. A model whose
        /// Fisjur was never assigned still validates, carrying '\0'. Callers must set the value
        /// themselves. The same holds for Clifor, SituacaoCredito and Tipocli below.
        /// </summary>
        [Required]
        [Column("FISJUR")]
        public Char Fisjur { get; set; }

        [Required]
        [Column("CLIFOR")]
        public Char Clifor { get; set; }

        [Required]
        [Column("SITUACAO_CREDITO")]
        public Char SituacaoCredito { get; set; }
        [Required]
        [Column("TIPOCLI")]
        public Char Tipocli { get; set; }
        /// <summary>
        /// With no Required attribute, null is accepted. MaxLength treats null as valid and only
        /// checks the length of a non-null string, so "ABCDEFGHIJK" (11 characters) fails and null
        /// passes.
        /// </summary>
        [MaxLength(10)]
        [Column("TIPOVIA_ENTREGA")]
        public String TipoviaEntrega { get; set; }
        [MaxLength(10)]
        [Column("TIPOVIA_COBRANCA")]
        public String TipoviaCobranca { get; set; }
        /// <summary>
        /// Nullable ints let a missing column value come through as null instead of 0, so callers
        /// can tell "not set" apart from a real zero.
        /// </summary>
        [Column("USUARIO")]
        public int? Usuario { get; set; }
        [Column("CATEGORIA")]
        public int? Categoria { get; set; }
        [Column("PRODUTOR_RURAL")]
        public Char? ProdutorRural { get; set; }
        /// <summary>
        /// The delivery address columns use limits of 70, 60, 50, 50 and 2 characters for street,
        /// complement, district, municipality and the UF field. The billing set at
        /// LogradouroCobranca and the unmapped set at Logradouro repeat the same numbers, so a
        /// value that fits one set fits the others.
        /// </summary>
        [MaxLength(70)]
        [Column("LOGRADOURO_ENTREGA")]
        public String LogradouroEntrega { get; set; }
        [MaxLength(60)]
        [Column("COMPLEMENTO_ENTREGA")]
        public String ComplementoEntrega { get; set; }
        [MaxLength(50)]
        [Column("BAIRRO_ENTREGA")]
        public String BairroEntrega { get; set; }

        [MaxLength(50)]
        [Column("MUNICIPIO_ENTREGA")]
        public String MunicipioEntrega { get; set; }
        /// <summary>
        /// Limited to two characters: a three-character value fails validation, and a one-character
        /// or null value passes.
        /// </summary>
        [MaxLength(2)]
        [Column("UF_ENTREGA")]
        public String UfEntrega { get; set; }

        [MaxLength(70)]
        [Column("LOGRADOURO_COBRANCA")]
        public String LogradouroCobranca { get; set; }
        [MaxLength(60)]
        [Column("COMPLEMENTO_COBRANCA")]
        public String ComplementoCobranca { get; set; }
        [MaxLength(50)]
        [Column("BAIRRO_COBRANCA")]
        public String BairroCobranca { get; set; }
        [MaxLength(50)]
        [Column("MUNICIPIO_COBRANCA")]
        public String MunicipioCobranca { get; set; }
        [MaxLength(2)]
        [Column("UF_COBRANCA")]
        public String UfCobranca { get; set; }
        [Column("ENDERECO_MALA")]
        public int? EnderecoMala { get; set; }
        [Column("ENDERECO_COBRANCA")]
        public int? EnderecoCobranca { get; set; }
        [Column("RAMAL")]
        public int? Ramal { get; set; }
        /// <summary>
        /// The decimal type keeps exact base-10 digits. No Range is declared, so negative and very
        /// large amounts both pass validation. The same applies to the other decimal? columns such
        /// as Debitos and the Val* fields.
        /// </summary>
        [Column("SALDO_ANTERIOR_PAGAR")]
        public decimal? SaldoAnteriorPagar { get; set; }
        [Column("SALDO_ANTERIOR_RECEBER")]
        public decimal? SaldoAnteriorReceber { get; set; }
        [MaxLength(40)]
        [Column("INFLUENCIA_COMPRA1")]
        public String InfluenciaCompra1 { get; set; }
        /// <summary>
        /// Held as a 64-bit number, so only digits can be stored and any leading zero in the
        /// entered text is not kept. The area code travels separately in DDDTelefone as an int?.
        /// </summary>
        [Column("TELEFONE")]
        public long? Telefone { get; set; }
        /// <summary>
        /// Like Fisjur, this is a non-nullable Char, so Required cannot fail and an unassigned
        /// value reads as '\0'.
        /// </summary>
        [Required]
        [Column("BLOQUEIO_CREDITO")]
        public Char BloqueioCredito { get; set; }
        [Column("CLASSIFICACAO_ABC")]
        public Char? ClassificacaoAbc { get; set; }
        /// <summary>
        /// This column accepts up to two characters as a string, while the neighbouring
        /// ClassificacaoAbc holds exactly one character or null.
        /// </summary>
        [MaxLength(2)]
        [Column("CLASSIFICACAO_ABC_RENNOTIA")]
        public String ClassificacaoAbcRennotia { get; set; }
        [Column("CONCEITO")]
        public Char? Conceito { get; set; }
        [MaxLength(10)]
        [Column("CAIXA_POSTAL")]
        public String CaixaPostal { get; set; }
        [Column("CELULAR")]
        public long? Celular { get; set; }
        /// <summary>
        /// Nullable DateTime lets an absent date stay null instead of DateTime.MinValue. No
        /// attribute constrains the Kind or the range, so any DateTime value validates.
        /// </summary>
        [Column("DTA_CADASTRO")]
        public DateTime? DtaCadastro { get; set; }
        [Column("DTA_MAIOR_FATURA")]
        public DateTime? DtaMaiorFatura { get; set; }
        [Column("DDD_TELEFONE")]
        public int? DDDTelefone { get; set; }
        [Column("DTA_ULTIMO_MOVIMENTO")]
        public DateTime? DtaUltimoMovimento { get; set; }
        [Column("DTA_ULTIMA_FATURA")]
        public DateTime? DtaUltimaFatura { get; set; }
        /// <summary>
        /// No EmailAddress attribute is applied, so any text up to 50 characters passes, even text
        /// without an "@". EMailCasa follows the same rule.
        /// </summary>
        [MaxLength(50)]
        [Column("E_MAIL_TRABALHO")]
        public String EMailTrabalho { get; set; }
        [MaxLength(50)]
        [Column("E_MAIL_CASA")]
        public String EMailCasa { get; set; }
        [Column("FAX")]
        public long? Fax { get; set; }
        [Column("DDD_CELULAR")]
        public int? DDDCelular { get; set; }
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
        /// <summary>
        /// This field shares Nome's 70-character limit but is optional, so null or empty text is
        /// accepted here.
        /// </summary>
        [MaxLength(70)]
        [Column("FANTASIA")]
        public String Fantasia { get; set; }
        [Column("VAL_ULTIMA_FATURA")]
        public decimal? ValUltimaFatura { get; set; }
        [MaxLength(40)]
        [Column("INFLUENCIA_COMPRA2")]
        public String InfluenciaCompra2 { get; set; }
        [Column("ISENTAR_ISS")]
        public Char? IsentarIss { get; set; }
        [Column("LIMITE_CREDITO")]
        public decimal? LimiteCredito { get; set; }
        /// <summary>
        /// Free text capped at 100 characters. A 101-character note fails MaxLength validation.
        /// </summary>
        [MaxLength(100)]
        [Column("OBSERVACAO")]
        public String Observacao { get; set; }
        [Column("RECEBE_EMAIL")]
        public Char? RecebeEmail { get; set; }
        [Column("RECEBE_MALADIRETA")]
        public Char? RecebeMaladireta { get; set; }
        [Column("ORIGEM")]
        public Char? Origem { get; set; }
        [Column("CODIGO_CLIENTE_FILIAL")]
        public int? CodigoClienteFilial { get; set; }
        [Column("REGIAO")]
        public int? Regiao { get; set; }
        /// <summary>
        /// Percentages in this class use double rather than decimal, so a value such as 0.1 is
        /// stored as a binary approximation. No Range is applied: 150 or -5 validate just as 10
        /// does.
        /// </summary>
        [Column("PCT_DESCONTO")]
        public double? PctDesconto { get; set; }
        [Column("NUMERO_COBRANCA")]
        public int? NumeroCobranca { get; set; }
        [Column("NUMERO_ENTREGA")]
        public int? NumeroEntrega { get; set; }
        [Column("PRECO_GARANTIA_PECAS")]
        public Char? PrecoGarantiaPecas { get; set; }
        [Column("CALCULA_ICMRET_VENDA_DE")]
        public Char? CalculaIcmretVendaDe { get; set; }
        [Column("DDD_FAX")]
        public int? DDDFax { get; set; }
        [Column("RAMAL_FAX")]
        public int? RamalFax { get; set; }
        [Column("TIPO_COBRANCA")]
        public Char? TipoCobranca { get; set; }
        [MaxLength(40)]
        [Column("AVALISTA")]
        public String Avalista { get; set; }
        [Column("DTA_ULTIMA_ALTERACAO")]
        public DateTime? DtaUltimaAlteracao { get; set; }
        [Column("TITULO_PREVISAO")]
        public Char? TituloPrevisao { get; set; }
        [MaxLength(20)]
        [Column("COD_ATIV_SERVICO_MUNIC")]
        public String CodAtivServicoMunic { get; set; }
        /// <summary>
        /// Another non-nullable Required Char, so validation passes even when the value is '\0'.
        /// </summary>
        [Required]
        [Column("COBRA_TAXA")]
        public Char CobraTaxa { get; set; }
        [Column("SEGMENTO")]
        public int? Segmento { get; set; }
        [Column("CLIENTE_ESTRANGEIRO")]
        public Char? ClienteEstrangeiro { get; set; }
        [Column("TRANSPORTADORA")]
        public Char? Transportadora { get; set; }
        /// <summary>
        /// Stored as a double with no range or format attribute, so any finite or special double
        /// value passes validation.
        /// </summary>
        [Column("HORARIO_COLETA")]
        public double? HorarioColeta { get; set; }
        [MaxLength(70)]
        [Column("MAILING")]
        public String Mailing { get; set; }
        [MaxLength(10)]
        [Column("CODIGO_ORGID")]
        public String CodigoOrgid { get; set; }
        [MaxLength(40)]
        [Column("CODIGO_TPID")]
        public String CodigoTpid { get; set; }
        [MaxLength(20)]
        [Column("CODIGO_UNIDADE_OPERACIONAL")]
        public String CodigoUnidadeOperacional { get; set; }
        [Column("CLIENTE_VIP")]
        public Char? ClienteVip { get; set; }
        [Column("USU_INDICOU_VIP")]
        public int? UsuIndicouVip { get; set; }
        [Column("DTA_INDICACAO_VIP")]
        public DateTime? DtaIndicacaoVip { get; set; }
        [Column("DTA_INCLUSAO_ESPECIAL")]
        public DateTime? DtaInclusaoEspecial { get; set; }
        [Column("CLIENTE_SINCRONIZACAO")]
        public int? ClienteSincronizacao { get; set; }
        [Column("ENQUADRADO_NO_SIMPLES")]
        public Char? EnquadradoNoSimples { get; set; }
        [Column("NUMERO_TRANSPORTADORA")]
        public int? NumeroTransportadora { get; set; }
        [Column("TRANSP_AEREO")]
        public Char? TranspAereo { get; set; }
        [Column("TRANSP_RODOVIARIO")]
        public Char? TranspRodoviario { get; set; }
        [Column("TRANSP_MARITIMO")]
        public Char? TranspMaritimo { get; set; }
        [Column("RETER_INSS")]
        public Char? ReterInss { get; set; }
        [Column("ICMS_COMO_DESCONTO")]
        public Char? IcmsComoDesconto { get; set; }
        [Column("SISTEMATICA")]
        public Char? Sistematica { get; set; }
        [Column("DTA_CADASTRO_SISTEMATICA")]
        public DateTime? DtaCadastroSistematica { get; set; }
        [Column("DISPONIBILIDADE_CREDITO")]
        public Char? DisponibilidadeCredito { get; set; }
        /// <summary>
        /// Text companion to the DisponibilidadeCredito flag, capped at 50 characters and optional.
        /// </summary>
        [MaxLength(50)]
        [Column("DISPONIBILIDADE_CREDITO_OUT")]
        public String DisponibilidadeCreditoOut { get; set; }
        [Column("FP_AVISTA")]
        public Char? FpAvista { get; set; }
        [Column("FP_LEASING")]
        public Char? FpLeasing { get; set; }
        [Column("FP_CDC")]
        public Char? FpCdc { get; set; }
        [Column("FP_FINAME")]
        public Char? FpFiname { get; set; }
        [Column("FP_CONSORCIO")]
        public Char? FpConsorcio { get; set; }
        [Column("GRAU_DIF_APROV_CRED")]
        public Char? GrauDifAprovCred { get; set; }
        [Column("GARANTIA_EST")]
        public Char? GarantiaEst { get; set; }
        [Column("CONTRATO_MANUT")]
        public Char? ContratoManut { get; set; }
        [Column("OFICINA_PROPRIA")]
        public Char? OficinaPropria { get; set; }
        [Column("ESTOQUE_PROPRIO")]
        public Char? EstoqueProprio { get; set; }
        [Column("REVISAO")]
        public Char? Revisao { get; set; }
        [Column("SEGURO_RENNOTIA")]
        public Char? SeguroRennotia { get; set; }
        [Column("SEGURO_OUT")]
        public Char? SeguroOut { get; set; }
        /// <summary>
        /// Nullable count with no Range, so a negative number still validates.
        /// </summary>
        [Column("QTD_SEGURADOS")]
        public int? QtdSegurados { get; set; }
        [Column("BOLSAO")]
        public Char? Bolsao { get; set; }
        [Column("CODIGO_PAIS")]
        public int? CodigoPais { get; set; }
        [MaxLength(60)]
        [Column("NOME_PAIS")]
        public String NomePais { get; set; }
        [MaxLength(50)]
        [Column("HOME_PAGE")]
        public String HomePage { get; set; }
        [MaxLength(100)]
        [Column("DESC_OPERACOES")]
        public String DescOperacoes { get; set; }
        [Column("DTA_CONFIRMACAO")]
        public DateTime? DtaConfirmacao { get; set; }
        [Column("PECAS_GENUINAS_MB")]
        public int? PecasGenuinasMb { get; set; }
        [Column("RENOV")]
        public Char? Renov { get; set; }
        [Column("TREINAMENTO_OPERACAO")]
        public Char? TreinamentoOperacao { get; set; }
        [Column("AVALIACAO_ATEND_OFICINA")]
        public Char? AvaliacaoAtendOficina { get; set; }
        [Column("ACEITA_CONTATADO")]
        public Char? AceitaContatado { get; set; }
        [Column("CLIENTE_FORD")]
        public long? ClienteFord { get; set; }
        [Column("COD_ARI")]
        public long? CodAri { get; set; }
        [Column("COD_ATIV_ECO_ANP")]
        public int? CodAtivEcoAnp { get; set; }
        [Column("COD_INSTALACAO_ANP")]
        public int? CodInstalacaoAnp { get; set; }
        [Column("MIDIA_TV_RENNOTIA")]
        public Char? MidiaTvRennotia { get; set; }
        [Column("MIDIA_INTERNET_RENNOTIA")]
        public Char? MidiaInternetRennotia { get; set; }
        [Column("MIDIA_REVISTAS_RENNOTIA")]
        public Char? MidiaRevistasRennotia { get; set; }
        [Column("MIDIA_JORNAIS_RENNOTIA")]
        public Char? MidiaJornaisRennotia { get; set; }
        [Column("MIDIA_RADIO_RENNOTIA")]
        public Char? MidiaRadioRennotia { get; set; }
        [Column("MIDIA_OUTROS_RENNOTIA")]
        public Char? MidiaOutrosRennotia { get; set; }
        [MaxLength(40)]
        [Column("MIDIA_OUTROS_DESC_RENNOTIA")]
        public String MidiaOutrosDescRennotia { get; set; }
        /// <summary>
        /// One of the larger text limits in the class: 400 characters, so a 401-character entry
        /// fails.
        /// </summary>
        [MaxLength(400)]
        [Column("OBS_ENTREVISTA_CONS_RENNOTIA")]
        public String ObsEntrevistaConsRennotia { get; set; }
        [Column("DTA_ENTREVISTA_CONS_RENNOTIA")]
        public DateTime? DtaEntrevistaConsRennotia { get; set; }
        /// <summary>
        /// Range(0, 999999) enforces at most six digits: 999999 passes, 1000000 fails, and -1 also
        /// fails because the lower bound is 0. Being a non-nullable int, the value is never null,
        /// so Required never triggers. An unset value is 0, which lies inside the range and
        /// therefore passes.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA_ORIGEM")]
        public int EmpresaOrigem { get; set; }
        /// <summary>
        /// Range(0, 99) allows at most two digits: 99 passes, while 100 and -1 fail. As with
        /// EmpresaOrigem, an unassigned value of 0 validates.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA_ORIGEM")]
        public int RevendaOrigem { get; set; }
        [Column("ENVIADO_H3S")]
        public Char? EnviadoH3s { get; set; }
        [Column("GRUPO_CLIENTE")]
        public int? GrupoCliente { get; set; }
        [Column("ACEITA_SMS")]
        public Char? AceitaSms { get; set; }
        [Column("PAIS_CELULAR")]
        public int? PaisCelular { get; set; }
        /// <summary>
        /// The Atributo* columns are nullable ints with no Range, so any int, including negatives,
        /// is accepted. ATRIBUTO_OUTROS_DESC below carries the matching free text, up to 40
        /// characters.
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
        public String AtributoOutrosDesc { get; set; }
        [Column("VEI_PREFERIDO_SEDAN")]
        public Char? VeiPreferidoSedan { get; set; }
        [Column("VEI_PREFERIDO_AMG")]
        public Char? VeiPreferidoAmg { get; set; }
        [Column("VEI_PREFERIDO_ALLROAD")]
        public Char? VeiPreferidoAllroad { get; set; }
        [Column("VEI_PREFERIDO_ROADSTER")]
        public Char? VeiPreferidoRoadster { get; set; }
        [Column("VEI_PREFERIDO_COUPE")]
        public Char? VeiPreferidoCoupe { get; set; }
        [Column("VEI_PREFERIDO_SPORTOURER")]
        public Char? VeiPreferidoSportourer { get; set; }
        /// <summary>
        /// At 2000 characters this is the largest MaxLength in the class. Every other limited
        /// string stays at 400 or below.
        /// </summary>
        [MaxLength(2000)]
        [Column("PARECER_CREDITO")]
        public String ParecerCredito { get; set; }
        [Column("DTA_ULTIMA_CLASSIFICACAO")]
        public DateTime? DtaUltimaClassificacao { get; set; }
        [Column("RETER_IR")]
        public Char? ReterIr { get; set; }
        [Column("POLITICA_PRECO")]
        public int? PoliticaPreco { get; set; }
        [Column("CLIENTE_TITULAR")]
        public int? ClienteTitular { get; set; }
        [Column("TIPO_DEPENDENTE")]
        public Char? TipoDependente { get; set; }
        [Column("FONE_PRINCIPAL")]
        public Char? FonePrincipal { get; set; }
        [Column("IMPRIMIR_LIQUIDO_NF")]
        public Char? ImprimirLiquidoNf { get; set; }
        [Column("ENVIADO_SERASA")]
        public Char? EnviadoSerasa { get; set; }
        [Column("OBS_ISS_RETIDO")]
        public int? ObsIssRetido { get; set; }
        [Column("NOTA_SOMENTE_XML")]
        public Char? NotaSomenteXml { get; set; }
        /// <summary>
        /// Another double percentage with no bounds, handled like PctDesconto.
        /// </summary>
        [Column("PCT_ISSQN_RETIDO")]
        public double? PctIssqnRetido { get; set; }
        [Column("PROCON")]
        public Char? Procon { get; set; }
        [MaxLength(60)]
        [Column("TWITTER")]
        public String Twitter { get; set; }
        [MaxLength(60)]
        [Column("FACEBOOK")]
        public String Facebook { get; set; }
        [Column("CADEIRANTE")]
        public Char? Cadeirante { get; set; }
        [Column("CONTATO_DOMINGO")]
        public Char? ContatoDomingo { get; set; }
        [Column("CONTATO_SEGUNDA")]
        public Char? ContatoSegunda { get; set; }
        [Column("CONTATO_TERCA")]
        public Char? ContatoTerca { get; set; }
        [Column("CONTATO_QUARTA")]
        public Char? ContatoQuarta { get; set; }
        [Column("CONTATO_QUINTA")]
        public Char? ContatoQuinta { get; set; }
        [Column("CONTATO_SEXTA")]
        public Char? ContatoSexta { get; set; }
        [Column("CONTATO_SABADO")]
        public Char? ContatoSabado { get; set; }
        /// <summary>
        /// Limited to five characters, and ContatoHorarioFim below has the same limit. The two
        /// values are plain strings, and nothing compares them, so an end earlier than the start
        /// still validates.
        /// </summary>
        [MaxLength(5)]
        [Column("CONTATO_HORARIO_INI")]
        public String ContatoHorarioIni { get; set; }
        [MaxLength(5)]
        [Column("CONTATO_HORARIO_FIM")]
        public String ContatoHorarioFim { get; set; }
        [Column("INATIVO_CONSULTAS")]
        public Char? InativoConsultas { get; set; }
        [Column("DTA_TRANSM_DBM")]
        public DateTime? DtaTransmDbm { get; set; }
        [Column("ENVIADO_DBM")]
        public Char? EnviadoDbm { get; set; }
        [MaxLength(10)]
        [Column("COD_CLIENTE_SAP")]
        public String CodClienteSap { get; set; }
        [MaxLength(16)]
        [Column("CARTAO_FIDELIDADE_BEMATECH")]
        public String CartaoFidelidadeBematech { get; set; }
        [MaxLength(20)]
        [Column("CODIGO_ANTT")]
        public String CodigoAntt { get; set; }
        [Column("EH_ZONA_FRANCA_MANAUS")]
        public Char? EhZonaFrancaManaus { get; set; }
        /// <summary>
        /// Capped at nine characters. HogPerDesc and DtaValidadeCartaoHog further down are numeric
        /// and date columns and have no length rule.
        /// </summary>
        [MaxLength(9)]
        [Column("HOG")]
        public String Hog { get; set; }
        [Column("EMITE_CUPOM")]
        public Char? EmiteCupom { get; set; }
        [Column("EMITE_NOTAS_FISCAIS")]
        public Char? EmiteNotasFiscais { get; set; }
        [Column("CONSIDERA_NFE_B2B")]
        public Char? ConsideraNfeB2b { get; set; }
        /// <summary>
        /// The PctIr* percentages (peca, servico, veiculos, lubrificantes, acessorio, combustivel,
        /// outros) are all nullable doubles with no Range. Each can be null independently, and none
        /// is checked against the others.
        /// </summary>
        [Column("PCT_IR_PECA")]
        public double? PctIrPeca { get; set; }
        [Column("PCT_IR_SERVICO")]
        public double? PctIrServico { get; set; }
        [Column("CLIENTE_CITROEN")]
        public int? ClienteCitroen { get; set; }
        [Column("CLIENTE_SALES")]
        public Char? ClienteSales { get; set; }
        [Column("PCT_CARGA_TRIB_MEDIA")]
        public double? PctCargaTribMedia { get; set; }
        [Column("SEPARA_TITULO")]
        public Char? SeparaTitulo { get; set; }
        [Column("TIPO_TRIBUTACAO_SERVICOS")]
        public int? TipoTributacaoServicos { get; set; }
        /// <summary>
        /// Stored as text up to 20 characters, so letters and leading zeros are kept, unlike the
        /// numeric phone columns.
        /// </summary>
        [MaxLength(20)]
        [Column("NRO_PASSAPORTE")]
        public String NroPassaporte { get; set; }
        /// <summary>
        /// Held as an int, so a leading zero is dropped: the text 01234567 becomes 1234567.
        /// CepEntrega and the unmapped Cep behave the same way.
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
        public Char? ComoAbaterTitulosDevolucao { get; set; }
        [Column("DTA_VALIDADE_CARTAO_HOG")]
        public DateTime? DtaValidadeCartaoHog { get; set; }
        [Column("PESSOA_POLITICAMENTE_EXPOSTA")]
        public Char? PessoaPoliticamenteExposta { get; set; }
        [Column("PRODUTOR_RURAL_SEM_CONTRA_NOTA")]
        public Char? ProdutorRuralSemContraNota { get; set; }
        [Column("SITUACAO_IRREGULAR")]
        public Char? SituacaoIrregular { get; set; }
        [Column("DEFICIENCIA")]
        public int? Deficiencia { get; set; }
        [Column("RELACIONAMENTO_DEALER")]
        public Char? RelacionamentoDealer { get; set; }
        /// <summary>
        /// Free text up to 200 characters, optional even when RelacionamentoDealer is set, since no
        /// attribute links the two.
        /// </summary>
        [MaxLength(200)]
        [Column("MOTIVO_NAO_RELACAO")]
        public String MotivoNaoRelacao { get; set; }
        [Column("CONTATO_PREFERENCIAL")]
        public int? ContatoPreferencial { get; set; }
        [Column("CONTROLAR_GARAGEM")]
        public Char? ControlarGaragem { get; set; }
        [Column("ENDERECO_PREFERENCIAL")]
        public int? EnderecoPreferencial { get; set; }
        [MaxLength(100)]
        [Column("PONTO_REFERENCIA_ENTREGA")]
        public String PontoReferenciaEntrega { get; set; }
        [MaxLength(100)]
        [Column("PONTO_REFERENCIA_COBRANCA")]
        public String PontoReferenciaCobranca { get; set; }
        /// <summary>
        /// This column holds an integer, unlike the string e-mail columns EMailTrabalho and
        /// EMailCasa.
        /// </summary>
        [Column("E_MAIL_PREFERENCIAL")]
        public int? EMailPreferencial { get; set; }
        [MaxLength(100)]
        [Column("LINKEDIN")]
        public String Linkedin { get; set; }
        [MaxLength(100)]
        [Column("PINTEREST")]
        public String Pinterest { get; set; }
        [MaxLength(100)]
        [Column("INSTAGRAM")]
        public String Instagram { get; set; }
        /// <summary>
        /// Nullable date, independent of the decimal LimiteCredito. Nothing in the class requires
        /// one when the other is set.
        /// </summary>
        [Column("DATA_LIMITE_CREDITO")]
        public DateTime? DataLimiteCredito { get; set; }
        [Column("PCT_IR_VEICULOS")]
        public double? PctIrVeiculos { get; set; }
        [Column("EH_MEI")]
        public Char? EhMei { get; set; }
        [Column("PCT_SOMA_MEI")]
        public double? PctSomaMei { get; set; }
        [Column("POLITICA_PECAS_BALCAO")]
        public Char? PoliticaPecasBalcao { get; set; }
        [Column("POLITICA_PECAS_OFICINA")]
        public Char? PoliticaPecasOficina { get; set; }
        /// <summary>
        /// Nullable decimal with no Range, so zero, negative and null values all pass validation.
        /// </summary>
        [Column("OBJETIVO_VENDA")]
        public decimal? ObjetivoVenda { get; set; }
        [Column("FIDELIDADE")]
        public int? Fidelidade { get; set; }
        [Column("PCT_IR_LUBRIFICANTES")]
        public double? PctIrLubrificantes { get; set; }
        [Column("RETEM_PIS_COFINS")]
        public Char? RetemPisCofins { get; set; }
        [Column("FAIXA_SALARIAL_FAMILIAR")]
        public int? FaixaSalarialFamiliar { get; set; }
        [Column("SEGMENTO_PADRAO")]
        public int? SegmentoPadrao { get; set; }
        [Column("CLIFOR_INATIVO")]
        public Char? CliforInativo { get; set; }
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
        public Char? AceitaAlteracaoXml { get; set; }
        [Column("USAR_CTRL_EXPEDICAO_FCX")]
        public Char? UsarCtrlExpedicaoFcx { get; set; }
        [Column("INDICATIVO_CPRB_REINF")]
        public int? IndicativoCprbReinf { get; set; }
        [MaxLength(100)]
        [Column("CODIGOS_PAGTO_IR_REINF")]
        public String CodigosPagtoIrReinf { get; set; }
        [MaxLength(100)]
        [Column("CODIGOS_PAGTO_PCC_REINF")]
        public String CodigosPagtoPccReinf { get; set; }
        [Column("TIPO_SERVICO_REINF")]
        public int? TipoServicoReinf { get; set; }
        [Column("ENVIADO_DATALAKE")]
        public Char? EnviadoDatalake { get; set; }
        [Column("DTA_ENVIADO_DATALAKE")]
        public DateTime? DtaEnviadoDatalake { get; set; }
        [Column("INF_SOLICITACAO_SERVICO")]
        public Char? InfSolicitacaoServico { get; set; }
        [MaxLength(20)]
        [Column("CODIGO_CFDF")]
        public String CodigoCfdf { get; set; }
        [Column("RELACAO_MOTIVO_NAO_RETENCAO")]
        public Char? RelacaoMotivoNaoRetencao { get; set; }
        [Column("FORMA_CONTATO_VENDA")]
        public Char? FormaContatoVenda { get; set; }
        [Column("FORMA_CONTATO_POS_VENDA")]
        public Char? FormaContatoPosVenda { get; set; }
        /// <summary>
        /// Capped at 150 characters. No Url attribute is applied, so any text within that length
        /// validates.
        /// </summary>
        [MaxLength(150)]
        [Column("URL_RASTREAMENTO")]
        public String UrlRastreamento { get; set; }
        [Column("CLIENTE_SELROZO")]
        public Char? ClienteSelrozo { get; set; }
        [Column("CLIENTE_TRANSPORTADORA")]
        public Char? ClienteTransportadora { get; set; }
        [Column("DIASFAT_RECON")]
        public int? DiasfatRecon { get; set; }
        [Column("DIASAVISO_RECON")]
        public int? DiasavisoRecon { get; set; }
        [Column("DTA_ULTIMO_ENVIO_ALVODOR")]
        public DateTime? DtaUltimoEnvioAlvodor { get; set; }
        [Column("CODIGO_CLIENTE_ALVODOR")]
        public int? CodigoClienteAlvodor { get; set; }
        [Column("CLIENTE_RECAPAGEM_ALVODOR")]
        public Char? ClienteRecapagemAlvodor { get; set; }
        [Column("STATUS_ENVIO_ALVODOR")]
        public Char? StatusEnvioAlvodor { get; set; }
        [Column("DTA_ULTIMO_ENVIO_LC_ALVODOR")]
        public DateTime? DtaUltimoEnvioLcAlvodor { get; set; }
        [Column("ANONIMIZADO")]
        public Char? Anonimizado { get; set; }
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_OFICINA")]
        public String TipoTransacaoOficina { get; set; }
        [Column("UTILIZA_GALRAREN")]
        public Char? UtilizaGalraren { get; set; }
        [Column("ID_RESHOP")]
        public int? IdReshop { get; set; }
        [Column("CUSTOMER_ID_RESHOP")]
        public int? CustomerIdReshop { get; set; }
        [Column("FORNEC_SERVICO_TERCEIRO")]
        public Char? FornecServicoTerceiro { get; set; }
        [Column("NIS_OPT_IN_AD_NEWS")]
        public Char? NisOptInAdNews { get; set; }
        /// <summary>
        /// Disclaimer text up to 400 characters. The paired NisOptIn* Char? flags have no attribute
        /// tying them to these texts.
        /// </summary>
        [MaxLength(400)]
        [Column("NIS_OPT_IN_DISCLAIMER_AD_NEWS")]
        public String NisOptInDisclaimerAdNews { get; set; }
        [Column("NIS_OPT_IN_FINANCE")]
        public Char? NisOptInFinance { get; set; }
        [MaxLength(400)]
        [Column("NIS_OPT_IN_DISCLAIMER_FINANCE")]
        public String NisOptInDisclaimerFinance { get; set; }
        [Column("ACEITA_CONTATO_FLYCHAT")]
        public Char? AceitaContatoFlychat { get; set; }
        [Column("EMAIL_AUTOMATICO")]
        public Char? EmailAutomatico { get; set; }
        [Column("EH_PESSOA_OBRIGADA")]
        public Char? EhPessoaObrigada { get; set; }
        [Column("SERVIDOR_PUBLICO")]
        public int? ServidorPublico { get; set; }
        [Column("EH_ME")]
        public Char? EhMe { get; set; }
        [Column("EH_EIRELI")]
        public Char? EhEireli { get; set; }
        [Column("TITULO_UNICO_OS_GARANTIA")]
        public Char? TituloUnicoOsGarantia { get; set; }
        [Column("CLIENTE_CONCORRENTE")]
        public Char? ClienteConcorrente { get; set; }
        [Column("ACEITA_WHATSAPP")]
        public Char? AceitaWhatsapp { get; set; }
        [Column("ACEITA_MIDIAS_SOCIAIS")]
        public Char? AceitaMidiasSociais { get; set; }
        [Column("ACEITA_SISTEMAS")]
        public Char? AceitaSistemas { get; set; }
        [Column("ACEITA_VIDEO")]
        public Char? AceitaVideo { get; set; }
        [Column("DTA_ENVIO_SCANIA")]
        public DateTime? DtaEnvioScania { get; set; }
        [Column("POSSUI_WHATSAPP")]
        public Char? PossuiWhatsapp { get; set; }
        /// <summary>
        /// Stored as a nullable 64-bit number, which holds up to 18 digits safely. Only digits
        /// survive, and leading zeros are not kept.
        /// </summary>
        [Column("CGCCPF")]
        public long? Cgccpf { get; set; }
        [Column("APROVA_AUTO_SERVTER")]
        public Char? AprovaAutoServter { get; set; }
        [Column("E_MAIL_CASA_ACEITA_CONTATO")]
        public Char? EMailCasaAceitaContato { get; set; }
        [Column("E_MAIL_CASA_ACEITA_PESQUISA")]
        public Char? EMailCasaAceitaPesquisa { get; set; }
        [Column("E_MAIL_TRAB_ACEITA_CONTATO")]
        public Char? EMailTrabAceitaContato { get; set; }
        [Column("E_MAIL_TRAB_ACEITA_PESQUISA")]
        public Char? EMailTrabAceitaPesquisa { get; set; }
        [Column("TELEFONE_ACEITA_CONTATO")]
        public Char? TelefoneAceitaContato { get; set; }
        [Column("TELEFONE_ACEITA_PESQUISA")]
        public Char? TelefoneAceitaPesquisa { get; set; }
        [Column("CELULAR_ACEITA_CONTATO")]
        public Char? CelularAceitaContato { get; set; }
        [Column("CELULAR_ACEITA_PESQUISA")]
        public Char? CelularAceitaPesquisa { get; set; }
        [Column("PRODUTOR_RURAL_OPT_FOLHAPAG")]
        public Char? ProdutorRuralOptFolhapag { get; set; }

        /// <summary>
        /// Has no Column attribute, so a mapper that reads ColumnAttribute falls back to the
        /// property name for it.
        /// </summary>
        public int? NroContatos { get; set; }

        /// <summary>
        /// This address block has no Column attributes, so any attribute-based mapping uses the
        /// property names. Its MaxLength values match the Entrega/Cobranca columns (10, 70, 60, 50,
        /// 50, 2, 100), so a value taken from either set passes validation here unchanged.
        /// </summary>
        [MaxLength(10)]
        public string Tipovia { get; set; }
        [MaxLength(70)]
        public string Logradouro { get; set; }
        public int? Numero { get; set; }
        [MaxLength(60)]
        public string Complemento { get; set; }
        [MaxLength(50)]
        public string Bairro { get; set; }
        [MaxLength(50)]
        public string Municipio { get; set; }
        [MaxLength(2)]
        public string Uf { get; set; }
        /// <summary>
        /// Numeric like CepCobranca, so the same leading-zero loss applies, for example 01234567
        /// becoming 1234567.
        /// </summary>
        public int? Cep { get; set; }
        [MaxLength(100)]
        public string PontoReferencia { get; set; }
        /// <summary>
        /// The three Turfview* columns are optional strings capped at 25, 25 and 100 characters
        /// respectively.
        /// </summary>
        [MaxLength(25)]
        [Column("TURFVIEW_COD_SEGMENTO")]
        public String TurfviewCodSegmento { get; set; }
        [MaxLength(25)]
        [Column("TURFVIEW_COD_AREA")]
        public String TurfviewCodArea { get; set; }
        [MaxLength(100)]
        [Column("TURFVIEW_NOM_AREA")]
        public String TurfviewNomArea { get; set; }
        [Column("BLOQUEADO_PARA_DESCONTO")]
        public Char? BloqueadoParaDesconto { get; set; }
        /// <summary>
        /// Nullable decimal with no Range, so a negative minimum validates as readily as a positive
        /// one.
        /// </summary>
        [Column("VAL_MINIMO_RETER_IRRF_CLI")]
        public decimal? ValMinimoReterIrrfCli { get; set; }
        [Column("CLASSIFICACAO_RENNOTIA")]
        public Char? ClassificacaoRennotia { get; set; }
        /// <summary>
        /// Unlike every other string property in the class, this one has no MaxLength, so
        /// validation accepts text of any length. Whatever limit applies comes from outside these
        /// attributes.
        /// </summary>
        [Column("GRUPO_EMPRESARIAL")]
        public string GrupoEmpresarial { get; set; }


    }
}
