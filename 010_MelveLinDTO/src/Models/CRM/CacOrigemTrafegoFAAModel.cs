/*
 * Describes one OrigemTrafego record with DataAnnotations rules that model validation applies to
 * its key and text fields.
 */
using System;

namespace MelveLin.DTO.Models.CRM
{
    public class CacOrigemTrafegoFAAModel
    {
        /// <summary>
        /// Required on a non-nullable int is met by the default 0, so a missing Empresa or
        /// OrigemTrafego passes as 0.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public int Empresa { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int OrigemTrafego { get; set; }

        /// <summary>
        /// Fails when null, empty, whitespace or longer than 30 characters.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.MaxLength(30)]
        public string DesOrigemTrafego { get; set; }
        public int CodigoH3S { get; set; }
        public int CodigoMyLorneren { get; set; }

        /// <summary>
        /// MaxLength lets null through, so these text fields may be omitted but not exceed their
        /// limits.
        /// </summary>
        [System.ComponentModel.DataAnnotations.MaxLength(20)]
        public string NumEntChamada { get; set; }
        /// <summary>
        /// A plain char defaults to '\0' when unset, while AtivoPassivo can be null.
        /// </summary>
        public char InativoConsultas { get; set; }
        public char? AtivoPassivo { get; set; }

        [System.ComponentModel.DataAnnotations.MaxLength(2)]
        public string TipoMidia { get; set; }

        [System.ComponentModel.DataAnnotations.MaxLength(2)]
        public string SufixoMidia { get; set; }
        public DateTime? DtaInicial { get; set; }
        public DateTime? DtaFinal { get; set; }
    }
}
