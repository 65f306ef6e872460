/*
 * Returns a campaign's code as text, with its description and non-nullable validity start and end
 * dates.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class CacCampanhaResponse
    {
        public string Campanha { get; set; }
        public string DesCampanha { get; set; }
        public DateTime DataValidadeIni { get; set; }
        public DateTime DataValidadeFim { get; set; }
    }
}
