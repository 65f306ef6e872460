/*
 * Requests campaigns for a company as of a processing date that the caller supplies.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class CacCampanhaRequest
    {
        [Required]
        public int Empresa { get; set; }

        public DateTime DataProcessamentoAplicacao { get; set; }
    }
}
