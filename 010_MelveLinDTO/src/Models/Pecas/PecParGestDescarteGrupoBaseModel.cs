/*
 * Identifies a record by a single long Id, validated to lie from 0 to 999999 and mapped to column
 * ID.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecParGestDescarteGrupoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("ID")]
        public long Id { get; set; }
    }    
}
