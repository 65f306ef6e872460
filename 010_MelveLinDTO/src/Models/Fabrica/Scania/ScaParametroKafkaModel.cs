/*
 * Holds the Kafka connection and consumption settings kept as one parameter row. These cover the
 * broker list, a security protocol code with certificate and key paths, a group id, and separate
 * production and test topics with a flag choosing the active one. The row also holds an offset
 * reset code and message-count limits. Validation attributes bound each string length and each
 * numeric range, and their messages name the allowed codes.
 */
using MelveLin.Utils;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ColumnAttribute = System.ComponentModel.DataAnnotations.Schema.ColumnAttribute;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaParametroKafkaBaseModel
    {
        /// <summary>
        /// Sequencia defaults to 1, so a model created without setting it carries key 1.
        /// </summary>
        [Column("SEQUENCIA"), Required]
        public int Sequencia { get; set; } = 1;
    }

    public class ScaParametroKafkaModel : ScaParametroKafkaBaseModel
    {
        /// <summary>
        /// Required rejects null, empty or whitespace-only text, and StringLength caps the broker
        /// list at 400 characters; each string column below uses the same pair with its own limit.
        /// </summary>
        [Column("BOOTSTRAPSERVERS"), Required(ErrorMessage = "A Bootstrap Servers é obrigatória. "), StringLength(400, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string Bootstrapservers { get; set; }

        /// <summary>
        /// Stored as an integer code from 0 to 3 whose meanings the error message lists; any other
        /// value fails validation.
        /// </summary>
        [Column("SECURITYPROTOCOL"), Required, Range(0, 3, ErrorMessage = "Informar 0: Plaintext, 1: Ssl, 2: SaslPlaintext ou 3: SaslSsl. ")]
        public int Securityprotocol { get; set; }

        [Column("TIMEOUT"), Range(0, 999999, ErrorMessage = "O campo de {0} pode ter um valor entre {1} e {2}. ")]
        public int? Timeout { get; set; }

        [Column("SSLCALOCATION"), Required(ErrorMessage = "O SSL CA location é obrigatório. "), StringLength(200, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string Sslcalocation { get; set; }

        [Column("SSLCERTICICATELOCATION"), Required(ErrorMessage = "O SSL Certicicate location é obrigatório. "), StringLength(200, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string Sslcerticicatelocation { get; set; }

        [Column("SSLKEYLOCATION"), Required(ErrorMessage = "O SSL Key location é obrigatório. "), StringLength(200, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string Sslkeylocation { get; set; }

        [Column("GROUPID"), Required(ErrorMessage = "O Group ID é obrigatório. "), StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string Groupid { get; set; }

        [Column("TOPICO_PRODUCAO"), Required(ErrorMessage = "O Tópico Produção é obrigatório. "), StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string TopicoProducao { get; set; }

        [Column("TOPICO_TESTE"), Required(ErrorMessage = "O Tópico Teste é obrigatório. "), StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string TopicoTeste { get; set; }

        /// <summary>
        /// The regex must match the full value, so TopicoAtivo accepts only P or T, selecting
        /// TopicoProducao or TopicoTeste respectively.
        /// </summary>
        [Column("TOPICO_ATIVO"), Required(ErrorMessage = "O Tópico Ativo é obrigatório. "), RegularExpression("[PT]", ErrorMessage = "Informar P: Produção ou T: Teste. ")]
        public char TopicoAtivo { get; set; }

        /// <summary>
        /// Null passes Range, so the reset policy is optional; a value given must be 0, 1 or 2 as
        /// listed in the message.
        /// </summary>
        [Column("AUTOOFFSETRESET"), Range(0, 2, ErrorMessage = "Informar 0: Latest, 1: Earliest ou 2: Error. ")]
        public int? Autooffsetreset { get; set; }

        [Column("DTA_CADASTRO"), Required(ErrorMessage = "A Data de Cadastro é obrigatória. ")]
        public DateTime DtaCadastro { get; set; }

        /// <summary>
        /// Must be between 1 and 99999, so zero fails, unlike the optional Timeout and
        /// AtrasoEventosRemoved, which accept 0 or null.
        /// </summary>
        [Column("NUM_MSG_LIDAS_FILA"), Required(ErrorMessage = "O Número de Mensagens Lidas da Fila é obrigatório. "), Range(1, 99999, ErrorMessage = "O campo de {0} pode ter um valor entre {1} e {2}. ")]
        public int NumMsgLidasFila { get; set; }

        /// <summary>
        /// When out of range, {0}, {1} and {2} in the message become the property name, 0 and 999.
        /// </summary>
        [Column("ATRASO_EVENTOS_REMOVED"), Range(0, 999, ErrorMessage = "O campo de {0} pode ter um valor entre {1} e {2}. ")]
        public int? AtrasoEventosRemoved { get; set; }
    }
}
