/*
 * A mechanic's schedule span for a company and branch, with a start date and optional end date.
 */
using System;

namespace MelveLin.DTO.Results.Oficina.ProgramacaoOficina
{
    public class OfiProgramacaoOficinaDividrAgendaMecanico
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public DateTime DataAgendamento { get; set; }        
        public DateTime? DataEncerramento { get; set; }
    }
}
