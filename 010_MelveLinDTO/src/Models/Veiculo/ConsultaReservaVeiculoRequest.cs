/*
 * Filter set for a reservation query. Empresa, Revenda and Usuario are [Required], and every other
 * field is a nullable type or a string, covering text filters, a Cliente code, a date period and
 * three int? flags.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ConsultaReservaVeiculoRequest
    {
        [Required]
        public int Empresa { get; set; }
        
        [Required]
        public int Revenda { get; set; }
        
        [Required]
        public int Usuario { get; set; }
        public string Placa { get; set; }
        public string Veiculo { get; set; }
        public string Chassi { get; set; }
        public string Departamento { get; set; }
        public string DepartamentosSelecionados { get; set; }
        public string VendedoresSelecionados { get; set; }
        public long? Cliente { get; set; }
        /// <summary>
        /// Either bound of the period can be sent as null independently of the other.
        /// </summary>
        public DateTime? PeriodoDataInicial { get; set; }
        public DateTime? PeriodoDataFinal { get; set; }

        /// <summary>
        /// Reservado, Vendido and Negociado are int? rather than bool, so each can be null as well
        /// as hold a number.
        /// </summary>
        public int? Reservado { get; set; }
        public int? Vendido { get; set; }
        public int? Negociado { get; set; }

        public string PerguntaCancelarTodasReservas { get; set; }
    }
}
