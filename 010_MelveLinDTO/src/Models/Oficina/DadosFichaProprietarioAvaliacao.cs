/*
 * Carries a client code that must lie between 0 and 99999999 (eight digits at most, so 123456789
 * fails), plus an optional acquisition date.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class DadosFichaProprietarioAvaliacao
    {
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }

        public DateTime? DtaAquisicao { get; set; }
    }
}
