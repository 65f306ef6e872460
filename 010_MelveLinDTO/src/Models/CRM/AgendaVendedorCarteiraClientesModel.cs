/*
 * Holds the filter for a client-portfolio query: range-checked Empresa and Revenda codes, optional
 * text filters and a required contact period.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class AgendaVendedorCarteiraClientesModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 dígitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 dígitos")]
        public int Revenda { get; set; }

        public string EmpresaRevenda { get; set; }

        public string Vendedor { get; set; }

        [Required]
        public DateTime PeriodoContatosInicial { get; set; }
        
        /// <summary>
        /// JsonIgnore keeps both year-month strings out of JSON in either direction, so only code
        /// can set them.
        /// </summary>
        [JsonIgnore]
        public string PeriodoContatosInicialAnoMes { get; set; }

        [Required]
        public DateTime PeriodoContatosFinal { get; set; }

        [JsonIgnore]
        public string PeriodoContatosFinalAnoMes { get; set; }
    }
}
