/*
 * A user alert with its description and a required single-character flag that marks whether the
 * user has the alert.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerAlertaUsuarioModel : GerAlertaUsuarioBaseModel
    {

        [Required]
        [MaxLength(40)]
        public string DescricaoAlerta { get; set; }
		
        [Required]
        public char UsuarioTemAlerta { get; set; }

    }

}
