/*
 * Holds the input for a vehicle reservation, with data-annotation limits that are checked by
 * whichever validator runs. Usuario must be 0 to 99999, Veiculo is required and capped at 20
 * characters, and Reserva and ObservacaoReserva are optional with 24- and 40-character caps.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiculoReservaVencidaModel
    {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Usuario { get; set; }

        [Required]
        public char Tipo { get; set; }

        [MaxLength(24)]
        public string Reserva { get; set; }

        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }

        public DateTime? DtaReserva { get; set; }

        public DateTime? DtaFimReserva { get; set; }

        [MaxLength(40)]
        public string ObservacaoReserva { get; set; }
    }
}
