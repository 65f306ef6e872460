/*
 * Holds only the Id key of a NorvinoPromoPeca record, mapped to column ID and limited to 0 through
 * 999999999999.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class NorvinoPromoPecaBaseModel
    {
        [Required]
        [Range(0, 999999999999, ErrorMessage = $"Campo pode ter no máximo de 12 digitos")]
        [Column("ID")]
        public long Id { get; set; }
    }
}
