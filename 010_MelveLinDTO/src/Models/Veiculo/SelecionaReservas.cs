/*
 * Has the same reservation fields and rules as RetornaReserva, plus a colour description of up to
 * 40 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelecionaReservas
    {
        [MaxLength(40)]
        public string DesCor { get; set; }
        /// <summary>
        /// Only 0 through 99999 passes. A negative value or any value with six or more digits
        /// fails.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Usuario { get; set; }
        [Required]
        public char Tipo { get; set; }
        /// <summary>
        /// The reservation text can be null. If set, it must be at most 1012 characters.
        /// </summary>
        [MaxLength(1012)]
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
