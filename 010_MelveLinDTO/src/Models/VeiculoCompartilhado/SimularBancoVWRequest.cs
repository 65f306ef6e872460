/*
 * Simulation request: required empresa, revenda, user and client, plus optional model, proposal,
 * negotiation, new-or-used flag and model year, with total and entry amounts as doubles.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class SimularBancoVWRequest
    { 
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        [Required]
        public int Cliente { get; set; }
        public string Modelo { get; set; }
        public int? Proposta { get; set; }
        public int? Negociacao { get; set; }
        public char? NovoUsado { get; set; }
        public int? AnoModelo { get; set; }
        /// <summary>
        /// Total and ValorEntrada are non-nullable doubles, so an omitted value arrives as 0.
        /// </summary>
        public double Total { get; set; }
        public double ValorEntrada { get; set; }
    }
}
