/*
 * Holds one integration application identifier, mapped to column ID_APPLIC_ID; validation accepts
 * 0 through 9999, so 10000 fails.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce
{
    public class PecIntegracoesApplicationIdBaseModel
    {
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ID_APPLIC_ID")]
        public int IdApplicId { get; set; }
    }
}
