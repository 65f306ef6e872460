/*
 * Holds the Id key, mapped to column ID, that the feedback models share; validation accepts 0
 * through 999999999.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.PecBeltaroIOFeedback
{
    public class PecLinxioFeedbackBaseModel
    {
        [Required]
        [Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
        [Column("ID")]
        public int Id { get; set; }
    }
}
