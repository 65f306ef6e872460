/*
 * Holds the key field of a revision-type record, mapped to column SCA_TIPO.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    /// <summary>
    /// Validation accepts only 0 to 99, and 100 fails with the two-digit message.
    /// </summary>
    public class ScaTipoRevisaoBaseModel
    {
        /// <summary>
        /// Campo obrigatorio foi setado automaticamente
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("SCA_TIPO")]
        public int ScaTipo { get; set; }
    }
}
