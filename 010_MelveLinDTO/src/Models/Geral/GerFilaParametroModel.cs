/*
 * Carries the queue settings of one Empresa and Revenda, limited to 6 and 2 digits, with a
 * PastaRelatorio of up to 300 characters, two S or N switches and an unchecked PeriodoExecucao.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerFilaParametroModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Identificador de empresa pode ter um máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Identificador de revenda pode ter um máximo de 2 digitos")]
        public int Revenda { get; set; }

        [MaxLength(300)]
        public string PastaRelatorio { get; set; }

        /// <summary>
        /// RegularExpressionAttribute must match the whole text, so only 'S' or 'N' pass, null
        /// passes, and 'X' fails.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim N -> Não")]
        public char? Ativo { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim N -> Não")]
        public char? NotificaUsuario { get; set; }

        public int? PeriodoExecucao { get; set; }
    }
}
