/*
 * Request to create warranty requests for one Required Empresa and Revenda from a list of
 * RennotiaSgCapaModel headers; GerarSgPorDefeito defaults to false.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class SolicitacaoGarantiaVegaRequestModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }        
        public bool GerarSgPorDefeito { get; set; }
        public List<RennotiaSgCapaModel> ListaSolicitacaoGarantia { get; set; }
    }
}
