/*
 * Carries one CDT entry for a mechanic on an OS, with Range limits that cap numeric codes by digit
 * count. For example, NroOs 10000000 fails the seven-digit limit. DataProcessamento stays a
 * string, while the start and end are DateTime values.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class LancamentoCDTModel
    {
        [Range(0, 9999999, ErrorMessage = "Código do mecânico deve ter no máximo 7 dígitos.")]
        public int CodigoMecanico { get; set; }
        public string DataProcessamento { get; set; }
        [Range(0, 9999999, ErrorMessage = "Nro da OS deve ter no máximo 7 dígitos.")]
        public int NroOs { get; set; }
        [Range(0, 99999, ErrorMessage = "Nro Lançamento deve ter no máximo 5 dígitos.")]
        public int NroLancamento { get; set; }
        public DateTime DataInicioCDT { get; set; }
        public DateTime DataFimCDT { get; set; }
        [Range(0, 99999)]
        public int CodigoUsuario { get; set; }
        public bool ManterAberto { get; set; }
        /// <summary>
        /// Motivo must be digits only and at most three characters: "12" passes, "1234" fails
        /// MaxLength, and "1a" fails the pattern. Null or empty passes both attributes.
        /// </summary>
        [RegularExpression(@"^[0-9]+$", ErrorMessage = "Código do motivo deve ser um número.")]
        [MaxLength(3)]
        public string Motivo { get; set; }

        public string OrigemSimova { get; set; }
    }
}
