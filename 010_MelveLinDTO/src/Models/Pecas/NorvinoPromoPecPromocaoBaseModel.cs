/*
 * Key base for promotion rows: a required long Id mapped to the column ID.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class NorvinoPromoPecPromocaoBaseModel
    {
        /// <summary>
        /// Range limits Id to 0 through 999999999999, twelve digits, so 1000000000000 or -1 fails
        /// validation with the message below.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = $"Campo pode ter no máximo de 12 digitos")]
        [Column("ID")]
        public long Id { get; set; }
    }
}
