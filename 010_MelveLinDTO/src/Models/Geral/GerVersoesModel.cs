/*
 * Records the database version with its release and script-run timestamps, and a smaller class
 * holds only the restricted script window.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerDbVersaoModel
    {
        [Required()]
        [MaxLength(10)]
        public string Versao { get; set; }


        public char? Atualizado { get; set; }

        public DateTime? DtaViradaVersao { get; set; }

        [Range(0, 9999)]
        public int? ReleaseBanco { get; set; }
        public DateTime? DtaUltimaExecucaoScripts { get; set; }
        public DateTime? IniHorarioRestritoScripts { get; set; }
        public DateTime? FimHorarioRestritoScripts { get; set; }

        /// <summary>
        /// An unset char is '\0', which fails the pattern, so the value must be set to 'S' or 'N'
        /// to validate.
        /// </summary>
        [RegularExpression("[SN]")]
        public char ExecutandoScripts { get; set; }
    }

    public class HorarioRestritoScriptsModel
    {
        public DateTime? IniHorarioRestritoScripts { get; set; }
        public DateTime? FimHorarioRestritoScripts { get; set; }
    }
}
