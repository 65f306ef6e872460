/*
 * Base request that identifies a mechanic slot by Empresa, Revenda, Mecanico and a start/end pair.
 * The block, split, delete and paste requests all derive from it.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class AgendamentoMecanicoRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }
                
        [Required]
        public int Mecanico { get; set; }
                
        [Required]
        public DateTime DataAgendamento { get; set; }
                
        [Required]
        public DateTime DataEncerramento { get; set; }
    }
}
