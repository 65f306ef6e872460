/*
 * Request for one client's billing within a company and dealer, with nullable DataInicial and
 * DataFinal so either bound can be left out.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP
{
    public class FaturamentoClienteRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Cliente { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
    }
}
