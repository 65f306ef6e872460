/*
 * Filter for consulting defective parts: company and dealer, plus an optional order, NroSg and
 * date range.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class RequestConsultaOfiPecaDefeituosaModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public long? NroOs { get; set; }
        /// <summary>
        /// NroSg is a long here, while the other defective-part models keep it as a string of up to
        /// 15 characters.
        /// </summary>
        public long? NroSg { get; set; }
        public DateTime? DtaInicial { get; set; }
        public DateTime? DtaFinal { get; set; }
    }
}
