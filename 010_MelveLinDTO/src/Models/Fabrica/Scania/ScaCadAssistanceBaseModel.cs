/*
 * Holds the required IdAssistance key. Range limits it to 0 through 99999, so 100000 or any
 * negative value fails validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCadAssistanceBaseModel
    {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("ID_ASSISTANCE")]
        public int IdAssistance { get; set; }
    }
}
