/*
 * Query parameters for one date; Mecanico is nullable so the query can omit it, while Empresa,
 * Revenda and DtaConsulta are marked required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ConsultaProgramacaoOficinaRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public int? Mecanico { get; set; }
        [Required]
        public DateTime DtaConsulta { get; set; }
    }
}
