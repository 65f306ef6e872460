using System.ComponentModel.DataAnnotations;
using MelveLin.Utils;
using System;
using MelveLin.ExceptionManager;

namespace MelveLin.DTO.Models.CRM
{
    /**
    * <summary>
    * Classe CacCaaScriptModel
    * </summary>
    */
    public class CacCaaScriptModel
    {

        #region Propriedades
        /// <summary>
        /// Nullable and optional so a new script can omit its code; when present it must be 0 to
        /// 9999.
        /// </summary>
        [Range(0, 9999, ErrorMessage = "Número máximo de Empresa deve estar entre 0 e 9999.")]
        /**
         * <summary>
         * Propriedade do tipo int que informa o valor de Codigo.
         * </summary>
         * <remarks>
         * DataType(int)
         * len(4)
         * </remarks>
         */
        public int? Codigo { get; set; }

        /// <summary>
        /// Required rejects null and, by default, empty or whitespace-only descriptions; at most 30
        /// characters.
        /// </summary>
        [Required]
        [MaxLength(30, ErrorMessage = "Número máximo de caracteres de Cargo deve ser de 30.")]
        /**
         * <summary>
         * Propriedade do tipo string que informa o valor de Descricao.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * len(30)
         * required
         * </remarks>
         */
        public string Descricao { get; set; }

        /// <summary>
        /// Content is optional and capped at 4000 characters.
        /// </summary>
        [MaxLength(4000, ErrorMessage = "Número máximo de caracteres de Cargo deve ser de 4000.")]
        /**
         * <summary>
         * Propriedade do tipo string que informa o valor de Conteudo.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * len(4000)
         * </remarks>
         */
        public string Conteudo { get; set; }

        /// <summary>
        /// The regular expression must match the whole value, so only C or F pass; null skips the
        /// check.
        /// </summary>
        [RegularExpression("[CF]", ErrorMessage = "C -> Central agendamentos  F -> Fluxo atendimento")]
        /**
         * <summary>
         * Propriedade do tipo char que informa o valor de Tipo.
         * </summary>
         * <remarks>
         * DataType(char)
         * len(1)
         * </remarks>
         */
        public char? Tipo { get; set; }

        /// <summary>
        /// Only S or N; null leaves the flag unset.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        /**
         * <summary>
         * Propriedade do tipo char que informa o valor de ScriptQuestionario.
         * </summary>
         * <remarks>
         * DataType(char)
         * len(1)
         * </remarks>
         */
        public char? ScriptQuestionario { get; set; }

        #endregion
    }
}
