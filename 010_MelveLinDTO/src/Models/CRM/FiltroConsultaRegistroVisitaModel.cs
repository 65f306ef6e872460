/*
 * Gathers the filters for a visit record query. Empresa and Revenda are required; the rest are
 * optional, such as seller, client, region, activity branch, brand and model. It also holds two
 * date ranges, one for the visit period and one for the planned investment date.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class FiltroConsultaRegistroVisitaModel
    {
        /// <summary>
        /// As non-nullable ints, Empresa and Revenda hold 0 when a request leaves them out.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public string EmpresaRevenda { get; set; }
        public string Vendedor { get; set; }
        public int? Cliente { get; set; }
        /// <summary>
        /// Each bound is nullable, so either end of a range can be left unset independently.
        /// </summary>
        public DateTime? DataInicialPeriodo { get; set; }
        public DateTime? DataFinalPeriodo { get; set; }
        public string Regiao { get; set; }
        public string RegiaoVenda { get; set; }
        public string RamoAtividade { get; set; }
        public string SubRamoAtividade { get; set; }
        /// <summary>
        /// This is a plain bool, so it reads false when not sent.
        /// </summary>
        public bool PossuiPrevisaoInvestimento { get; set; }
        public string Marca { get; set; }
        public string Modelo { get; set; }
        public DateTime? DataInicialPrevistaInvestimento { get; set; }
        public DateTime? DataFinalPrevistaInvestimento { get; set; }
    }
}
