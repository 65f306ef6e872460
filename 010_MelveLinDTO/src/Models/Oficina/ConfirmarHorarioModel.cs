/*
 * Confirms a mechanic time slot for one contact at DtaAgendamento.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class ConfirmarHorarioModel
    {
        /// <summary>
        /// Required only rejects null, so these non-nullable values pass validation even when left
        /// at 0 or DateTime.MinValue.
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Contato { get; set; }

        [Required]
        public int Mecanico { get; set; }

        [Required]
        public DateTime DtaAgendamento { get; set; }
    }
}
