/*
 * Query naming a mechanic, an Empresa, a Revenda and a Data for rescheduling.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ReagendamentoMecanico
    {
        [Required(ErrorMessage = "Informe o campo Empresa")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "Informe o campo Revenda")]
        public int Revenda { get; set; }

        [Required(ErrorMessage = "Informe o campo Consultor")]
        public int Mecanico { get; set; }

        /// <summary>
        /// Only the date and the three ints are carried; no end time is part of this request.
        /// </summary>
        [Required(ErrorMessage = "Informe o campo Data")]
        public DateTime Data { get; set; }
    }
}
