/*
 * Key of a user alert: the alert id and the user number, each limited by a digit range and mapped
 * to a column name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class GerAlertaUsuarioBaseModel
    {

        /// <summary>
        /// 999999999999 is the largest 12-digit value, so Range allows ids of up to 12 digits.
        /// </summary>
        [Required]
		[Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("ID_ALERTA")]
        public long IdAlerta { get; set; }
		
        [Required]
		[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("USUARIO")]
        public int Usuario { get; set; }

    }

}
