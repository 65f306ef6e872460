/*
 * Holds an order's keys and status inputs for reprocessing: company, dealer, contact and order
 * number, plus one-digit service-category and franchise values and two optional extras. Every
 * required integer is range-checked when validated.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiReprocessamentoOsAux
    {
        [Required][Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required][Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        [Required][Range(0d, 9999999999d, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }
        [Required][Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }
        public int? SituacaoOs { get; set; }
        /// <summary>
        /// Range(0, 9) accepts single digits only, and 10 or -1 fail, so these values act as
        /// one-digit codes rather than counts.
        /// </summary>
        [Required][Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int ServicoExterno { get; set; }
        [Required][Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int ServicoRevisao { get; set; }
        [Required][Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int ServicoGarantia { get; set; }
        [Required][Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int ServicoInterno { get; set; }
        [Required][Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int SituacaoFranquia { get; set; }
        /// <summary>
        /// Unlike the one-digit fields above, ServicoPmsScania and DtaFimInterno are nullable and
        /// have no range rule.
        /// </summary>
        public int? ServicoPmsScania { get; set; }
        public DateTime? DtaFimInterno { get; set; }
    }
}
