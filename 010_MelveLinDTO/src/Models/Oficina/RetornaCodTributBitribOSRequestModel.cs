/*
 * Request to return a taxation code for a part on a service order. Company and dealer are
 * validated to six and two digits, and the remaining identifiers carry no checks.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class RetornaCodTributBitribOSRequestModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /// <summary>
        /// These ints have no attributes, so an omitted value binds as 0 rather than failing
        /// validation.
        /// </summary>
        public int ItemEstoque { get; set; }
        public int NroOs { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
        /// <summary>
        /// Contato is an int here, while the other models hold it as a long.
        /// </summary>
        public int Contato { get; set; }
    }
}
