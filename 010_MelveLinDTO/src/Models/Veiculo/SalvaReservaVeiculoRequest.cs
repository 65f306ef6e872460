/*
 * Saves a reservation using four required identifiers, an optional DataProcessamento, and the
 * reservation details carried as a ConsultaReservaVeiculoModel.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SalvaReservaVeiculoRequest
    {
        [Required]
        public int Empresa { get; set; }
        
        [Required]
        public int Revenda { get; set; }
        
        [Required]
        public int Usuario { get; set; }
        
        [Required]
        public string Veiculo { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public ConsultaReservaVeiculoModel InfoVeiculo { get; set; }
        /// <summary>
        /// InserirReserva reads false when it is not sent.
        /// </summary>
        public bool InserirReserva { get; set; }
    }
}
