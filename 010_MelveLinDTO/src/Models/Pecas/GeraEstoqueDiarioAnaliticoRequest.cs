/*
 * Request for per-day stock detail. Empresa, Revenda and AnoMes are Required and TipoTransacao is
 * optional. Dia is a plain Int32 that stays 0 when not sent.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class GeraEstoqueDiarioAnaliticoRequest
    {
        [Required]
        public Int32 Empresa { get; set; }

        [Required]
        public Int32 Revenda { get; set; }

        [Required]
        public DateTime AnoMes { get; set; }

        public string TipoTransacao { get; set; }

        public Int32 Dia { get; set; }
    }
}
