/*
 * Models the UNZ segment. Data and Horario are stamped from local time at construction, as yyMMdd
 * and HHmmssff, so 14:05:09.37 gives "14050937"; Fixo1 stays null unless set.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoUnzModel
    {

        public string Fixo { get; set; } = "UNZ";

        [MaxLength(6)]
        public string Fixo1 { get; set; }

        [MaxLength(6)]
        public string Data { get; set; } = DateTime.Now.ToString("yyMMdd");

        [MaxLength(8)]
        public string Horario { get; set; } = DateTime.Now.ToString("HHmmssff");
    }
}
