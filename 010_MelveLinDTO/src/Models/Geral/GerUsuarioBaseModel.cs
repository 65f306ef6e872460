using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// This Column attribute comes from DataAnnotations.Schema, not from MelveLin.Utils.
    /// </summary>
    public class GerUsuarioBaseModel
    {
        [Column("USUARIO")]
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Usuario { get; set; }
    }
}
