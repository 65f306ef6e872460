/*
 * Per-seller totals: CodigoVendedor is limited to 0–9999999 and NomeVendedor must be non-blank
 * with at most 50 characters, plus an optional service type and part and service values.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class InfoCheckListStarClassResumoResponse
    {
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int CodigoVendedor { get; set; }

        [Required]
        [MaxLength(50)]
        public string NomeVendedor { get; set; }

        [MaxLength(6)]
        public string TipoServico { get; set; }
        public decimal? ValorPeca { get; set; }
        public decimal? ValorServico { get; set; }
    }
}
