/*
 * Describes one vehicle reservation: user, type, reservation text, vehicle, start and end dates,
 * and a note.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornaReserva
    {
        /// <summary>
        /// Range allows 0 to 99999, so a value with six digits, such as 100000, fails validation.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Usuario { get; set; }
        /// <summary>
        /// Required on a non-nullable char always passes, since an unset value is '\0' rather than
        /// null.
        /// </summary>
        [Required]
        public char Tipo { get; set; }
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
