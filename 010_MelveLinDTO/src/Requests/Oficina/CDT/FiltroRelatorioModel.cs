/*
 * Filters a report: company, resale, user and date are marked Required, while mechanic, order
 * number and service type are nullable and may be left out.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class FiltroRelatorioModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        /// <summary>
        /// A missing DateTime becomes DateTime.MinValue, which Required accepts because the value
        /// is not null.
        /// </summary>
        [Required]
        public DateTime Data { get; set; }

        public int? Mecanico { get; set; }
        public int? NroOs { get; set; }
        public string? TipoServico { get; set; }
    }
}
