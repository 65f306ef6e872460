/*
 * Vehicle reservation input that is checked with data annotations.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ReservaVeiculoUsuarioModel
    {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Usuario { get; set; }

        [Required]
        public char Tipo { get; set; }

        /// <summary>
        /// MaxLength limits Reserva to 24, Veiculo to 20 and ObservacaoReserva to 40 characters. A
        /// null string passes MaxLength.
        /// </summary>
        [MaxLength(24)]
        public string? Reserva { get; set; }

        [Required]
        [MaxLength(20)]
        public string? Veiculo { get; set; }
        public DateTime? DtaReserva { get; set; }
        public DateTime? DtaFimReserva { get; set; }

        [MaxLength(40)]
        public string? ObservacaoReserva { get; set; }
    }
}
