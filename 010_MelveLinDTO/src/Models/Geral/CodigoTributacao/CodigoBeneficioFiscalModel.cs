/*
 * Validates a company number from 1 to 999999 and a code from 0 to 99999, and leaves both strings
 * unchecked.
 */
using System;
using System.ComponentModel.DataAnnotations;

#pragma warning disable 1591, 1572, 1573
namespace MelveLin.DTO.Models.Geral.CodigoTributacao
{
    public class CodigoBeneficioFiscalModel
    {
        [Required]
        [Range(1, 999999)]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99999)]
        public Int32 CodigoTributacao { get; set; }

        public string CodigoBeneficioFiscal { get; set; }

        public string CodigoBeneficioFiscalAntigo { get; set; }
    }
}
#pragma warning restore
