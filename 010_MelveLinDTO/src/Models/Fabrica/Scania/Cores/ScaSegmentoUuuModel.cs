/*
 * Models the UUUS segment with a TipoDocumento set by the caller. Data and Horario are fixed from
 * local time at construction, so an instance reused later keeps its creation stamp.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoUuuModel
    {

        public string Fixo { get; set; } = "UUUS";

        [MaxLength(6)]
        public string TipoDocumento { get; set; }

        [MaxLength(6)]
        public string Data { get; set; } = DateTime.Now.ToString("yyMMdd");

        [MaxLength(8)]
        public string Horario { get; set; } = DateTime.Now.ToString("HHmmssff");
    }
}
