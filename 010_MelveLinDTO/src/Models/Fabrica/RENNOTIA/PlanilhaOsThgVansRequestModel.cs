/*
 * Same fields as the other spreadsheet request: Required Empresa and Revenda, an OS opening date
 * range and a list of OS rows, kept as a separate type for the Vans flow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class PlanilhaOsThgVansRequestModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }        
        public DateTime DataInicioAberturaOs { get; set; }
        public DateTime DataFinalAberturaOs { get; set; }
        public List<MelveLin.DTO.Models.Oficina.OfiOrdemServicoPlanilhaOsModel> ListaOs { get; set; }
    }
}
