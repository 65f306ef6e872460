/*
 * Search parameters for revision coupons: Empresa and Revenda, an optional date range and an
 * optional order number.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoCupomRevisaoParametrosModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 dígitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 dígitos")]
        public int Revenda { get; set; }
        public DateTime? PeriodoDataInicial { get; set; }
        public DateTime? PeriodoDataFinal { get; set; }
        
        /// <summary>
        /// Range lets null through, so leaving NroOs out passes; a value that is given must be 0 to
        /// 9999999.
        /// </summary>
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 dígitos")]
        public int? NroOs { get; set; }
    }
}
