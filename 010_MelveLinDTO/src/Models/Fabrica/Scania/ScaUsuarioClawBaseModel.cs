/*
 * Holds the Usuario key, mapped to column USUARIO, that the Claw user models deriving from it
 * inherit.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    /// <summary>
    /// Validation accepts 0 to 99999, and 100000 fails with the five-digit message.
    /// </summary>
    public class ScaUsuarioClawBaseModel
    {
        /// <summary>
        /// Usuario
        /// </summary>
        [Required(ErrorMessage = "O Usuario é obrigatório.")]
        [Range(0, 99999, ErrorMessage = "Campo Usuario pode ter no máximo de 5 digitos")]
        [Column("USUARIO")]
        public int Usuario { get; set; }
    }
}
