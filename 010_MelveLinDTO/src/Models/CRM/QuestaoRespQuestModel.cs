/*
 * Holds one answer to a question, checked only by DataAnnotations attributes.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class QuestaoRespQuestModel
    {
        /// <summary>
        /// Range 1..9999999999 binds to the double overload. 0, the unset default, fails.
        /// </summary>
        [Range(1, 9999999999, ErrorMessage = "O valor deve estar entre 1 e 9999999999.")]
        public long OrdemQuestao { get; set; }

        [Range(1, 9999999999, ErrorMessage = "O valor deve estar entre 1 e 9999999999.")]
        public long Questao { get; set; }

        [StringLength(200)]
        public string DesQuestao { get; set; }
        /// <summary>
        /// The pattern must match the whole value, so only 'D', 'M' or 'U' pass, and null is
        /// skipped.
        /// </summary>
        [RegularExpression("[DMU]", ErrorMessage = "D -> Descritiva M -> Escolha Múltipla  U -> Escolha Única")]
        public char? TipoQuestao { get; set; }
        public List<long> Escolhas { get; set; }

        [StringLength(2000)]
        public string DesResposta { get; set; }
        public List<long> MultiplaEscolha { get; set; }
    }
}
