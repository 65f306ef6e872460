/*
 * Holds a script run window from hora_ini to hora_fin, plus a flag that says whether to run again.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models
{
    public class GerScriptConfigModel
    {
        public DateTime hora_ini { get; set; }
        public DateTime hora_fin { get; set; }

        /// <summary>
        /// Required and a regex that must match the whole value together accept exactly "S" or "N".
        /// </summary>
        [Required]
        [StringLength(1, ErrorMessage = "O campo permite apenas uma letra.")]
        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S ou N são permitidas(S-> sim, N-> não).")]

        public string executar_novamente { get; set; }
    }
}
