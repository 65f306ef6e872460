/*
 * Extends the base revision-coupon model with query filters. DesSituacao fails validation when it
 * is null, empty or longer than ten characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaCupomRevisaoConsultaModel: RennotiaCupomRevisaoBaseModel
    {
        public int? NumeroNcr { get; set; }
        public DateTime? DtaTransmissao { get; set; }
        public int? NumTransmissao { get; set; }
        [Required]
        [MaxLength(10)]
        public string? DesSituacao { get; set; }
    }
}
