/*
 * Holds a customer's registration record: identity, phones, e-mails, contact preferences, delivery
 * and billing addresses, and credit and tax settings. Each property's Column attribute gives the
 * database column it maps to, so a mapper that honours ColumnAttribute reads and writes the row by
 * those names rather than by the property names. Some address fields also carry MaxLength, which
 * validators and schema tools enforce, while the rest have no length limit here. Nullable types
 * let an absent column value stay null instead of becoming zero or a default character.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class AtualizarDadosClienteModel
    {
        /// <summary>
        /// Not nullable, so an instance that was never filled in carries customer 0.
        /// </summary>
        [Column("CLIENTE")]
        public int Cliente { get; set; }

        [Column("NOME")]
        public string Nome { get; set; }

        [Column("FANTASIA")]
        public string Fantasia { get; set; }

        /// <summary>
        /// Clifor and Fisjur are strings here, while FatClienteSimplificado holds them as single
        /// chars, so nothing in this class limits them to one character.
        /// </summary>
        [Column("CLIFOR")]
        public string Clifor { get; set; }

        [Column("FISJUR")]
        public string Fisjur { get; set; }

        [Column("DDD_TELEFONE")]
        public int? DddTelefone { get; set; }

        /// <summary>
        /// Area code and number live in separate fields, and the number is a long, so values beyond
        /// int's 2,147,483,647 fit.
        /// </summary>
        [Column("TELEFONE")]
        public long? Telefone { get; set; }

        [Column("DDD_CELULAR")]
        public int? DddCelular { get; set; }

        [Column("CELULAR")]
        public long? Celular { get; set; }

        [Column("DDD_FAX")]
        public int? DddFax { get; set; }

        [Column("FAX")]
        public long? Fax { get; set; }

        [Column("CATEGORIA")]
        public int? Categoria { get; set; }

        [Column("E_MAIL_CASA")]
        public string EmailCasa { get; set; }

        [Column("E_MAIL_TRABALHO")]
        public string EmailTrabalho { get; set; }

        [Column("TIPOCLI")]
        public string Tipocli { get; set; }

        /// <summary>
        /// Single-character flags are char?, so null stands for a flag that was never set, distinct
        /// from any flag character.
        /// </summary>
        [Column("CADEIRANTE")]
        public char? Cadeirante { get; set; }

        [Column("FACEBOOK")]
        public string Facebook { get; set; }

        [Column("TWITTER")]
        public string Twitter { get; set; }

        [Column("PROCON")]
        public char? Procon { get; set; }

        [Column("ACEITA_CONTATADO")]
        public char? AceitaContatado { get; set; }

        [Column("RECEBE_EMAIL")]
        public char? RecebeEmail { get; set; }

        [Column("CODIGO_PAIS")]
        public int? CodigoPais { get; set; }

        [Column("NOME_PAIS")]
        public string NomePais { get; set; }

        [Column("CLIENTE_ESTRANGEIRO")]
        public string ClienteEstrangeiro { get; set; }

        /// <summary>
        /// One flag per weekday, Sunday through Saturday, and each one is nullable on its own.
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
        /// The start and end of the contact window are free text, and nothing here checks their
        /// format or that the start comes before the end.
        /// </summary>
        [Column("CONTATO_HORARIO_INI")]
        public string ContatoHorarioIni { get; set; }

        [Column("CONTATO_HORARIO_FIM")]
        public string ContatoHorarioFim { get; set; }


        [Column("PRODUTOR_RURAL")]
        public char? ProdutorRural { get; set; }

        /// <summary>
        /// MaxLength(2) caps the state code at two characters, and a null value passes the check.
        /// </summary>
        [Column("UF_COBRANCA")]
        [MaxLength(2)]
        public string UfCobranca { get; set; }

        /// <summary>
        /// Unlike LogradouroCobranca below, the delivery street has no MaxLength, and
        /// BairroCobranca also lacks the limit that BairroEntrega has, so the two addresses are
        /// length-checked differently.
        /// </summary>
        [Column("LOGRADOURO_ENTREGA")]
        public string LogradouroEntrega { get; set; }

        [Column("LOGRADOURO_COBRANCA")]
        [MaxLength(70)]
        public string LogradouroCobranca { get; set; }

        [Column("TIPOVIA_ENTREGA")]
        [MaxLength(10)]
        public string TipoviaEntrega { get; set; }

        [Column("TIPOVIA_COBRANCA")]
        [MaxLength(10)]
        public string TipoviaCobranca { get; set; }

        [Column("COMPLEMENTO_ENTREGA")]
        [MaxLength(60)]
        public string ComplementoEntrega { get; set; }

        [Column("COMPLEMENTO_COBRANCA")]
        [MaxLength(60)]
        public string ComplementoCobranca { get; set; }

        [Column("BAIRRO_COBRANCA")]
        public string BairroCobranca { get; set; }

        [Column("BAIRRO_ENTREGA")]
        [MaxLength(50)]
        public string BairroEntrega { get; set; }

        /// <summary>
        /// Postal codes are held as numbers, so a leading zero is not kept: 01310100 is stored as
        /// 1310100.
        /// </summary>
        [Column("CEP_ENTREGA")]
        public int? CepEntrega { get; set; }

        [Column("CEP_COBRANCA")]
        public int? CepCobranca { get; set; }

        [Column("MUNICIPIO_ENTREGA")]
        public string MunicipioEntrega { get; set; }

        [Column("DTA_ULTIMA_ALTERACAO")]
        public DateTime? DtaUltimaAlteracao { get; set; }

        [Column("MUNICIPIO_COBRANCA")]
        public string MunicipioCobranca { get; set; }

        [Column("UF_ENTREGA")]
        [MaxLength(2)]
        public string UfEntrega { get; set; }

        [Column("ENDERECO_MALA")]
        public int? EnderecoMala { get; set; }

        [Column("ENDERECO_COBRANCA")]
        public int? EnderecoCobranca { get; set; }

        [Column("FONE_PRINCIPAL")]
        public string FonePrincipal { get; set; }

        [Column("ACEITA_SMS")]
        public char? AceitaSms { get; set; }

        [Column("REGIAO")]
        public int? Regiao { get; set; }

        /// <summary>
        /// This is a non-nullable long here, whereas FatClienteSimplificado and
        /// RetornoConsultaHistoricoCliente hold BloqueioCredito as a character.
        /// </summary>
        [Column("BLOQUEIO_CREDITO")]
        public long BloqueioCredito { get; set; }

        [Column("SITUACAO_IRREGULAR")]
        public string SituacaoIrregular { get; set; }

        [Column("CALCULA_ICMRET_VENDA_DE")]
        public char? CalculaIcmretVendaDe { get; set; }

        /// <summary>
        /// Money amounts use decimal?, which keeps exact base-ten values such as 1500.10.
        /// </summary>
        [Column("LIMITE_CREDITO")]
#pragma warning disable SA1300 // Element should begin with upper-case letter
        public decimal? LimiteCredito { get; set; }
#pragma warning restore SA1300 // Element should begin with upper-case letter

        [Column("GRUPO_CLIENTE")]
        public int? GrupoCliente { get; set; }

        [Column("VAL_ULTIMA_FATURA")]
        public decimal? ValUltimaFatura { get; set; }

        [Column("DTA_ULTIMA_FATURA")]
        public DateTime? DtaUltimaFatura { get; set; }

        [Column("DATA_LIMITE_CREDITO")]
        public DateTime? DataLimiteCredito { get; set; }

        [Column("SEGMENTO_PADRAO")]
        public int? SegmentoPadrao { get; set; }

        [Column("FORMA_CONTATO_PREFERIDA")]
        public int? FormaContatoPreferida { get; set; }

        [Column("SITUACAO_CREDITO")]
        public int? SituacaoCredito { get; set; }

        [Column("COBRA_TAXA")]
        public char? CobraTaxa { get; set; }

        [Column("RAMAL")]
        public int? Ramal { get; set; }

        [Column("DTA_CADASTRO")]
        public DateTime? DtaCadastro { get; set; }

        [Column("EMPRESA_ORIGEM")]
        public int? EmpresaOrigem { get; set; }

        [Column("REVENDA_ORIGEM")]
        public int? RevendaOrigem { get; set; }

        [Column("PRODUTOR_RURAL_OPT_FOLHAPAG")]
        public char? ProdutorRuralOptFolhapag { get; set; }

        /// <summary>
        /// Kept as a string, so the identifier is stored as given, with no length or format check.
        /// </summary>
        [Column("SCRM_ID")]
        public string ScrmId { get; set; }

        [Column("ICMS_COMO_DESCONTO")]
        public char? IcmsComoDesconto { get; set; }
    }
}
