/*
 * Validates one questionnaire answer record for a client contact. The numeric keys must be at
 * least 1, the two descriptions at most 30 characters, and the answered flag one of two letters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class QuestionarioFaaModel
    {
        /// <summary>
        /// Required never fails on an int, so Range with a minimum of 1 is what rejects the default
        /// 0.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "O valor deve estar entre 1 e 999999.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "O valor deve estar entre 1 e 99.")]
        public int Revenda { get; set; }

        [Range(1, 9999999999, ErrorMessage = "O valor deve estar entre 1 e 9999999999.")]
        public long Contato { get; set; }

        [Range(1, 9999999999, ErrorMessage = "O valor deve estar entre 1 e 9999999999.")]
        public long Resposta { get; set; }

        [Range(1, 9999999999, ErrorMessage = "O valor deve estar entre 1 e 9999999999.")]
        public long Questionario { get; set; }

        [Required]
        [Range(1, 99999999, ErrorMessage = "O valor deve estar entre 1 e 99999999.")]
        public int Cliente { get; set; }

        [StringLength(30, MinimumLength = 0)]
        public string DesQuestionario { get; set; }
        public DateTime DtaResposta { get; set; }

        [StringLength(30, MinimumLength = 0)]
        public string DesMotivo { get; set; }

        /// <summary>
        /// The char is converted to a string and must match the whole pattern, so only uppercase S
        /// or N pass; the default '\0' and lowercase letters fail.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "N -> Não  S -> Sim")]
        public char Respondido { get; set; }
    }
}
