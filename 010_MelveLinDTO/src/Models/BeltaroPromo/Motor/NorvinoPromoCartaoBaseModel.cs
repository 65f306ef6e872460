/*
 * Holds only the twelve-digit ID key of a card record. Range uses its double overload here, so
 * negative values and values above twelve nines fail validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.BeltaroPromo.Motor
{
    public class NorvinoPromoCartaoBaseModel
    {
        /// <summary>
        /// Chave Representa ID
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("ID")]
        public long Id { get; set; }
    }
}
