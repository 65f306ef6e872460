/*
 * Small carriers for workshop scheduling: a mechanic's time at a company and dealership, a
 * calendar date for a previous working day, and a scheduling date.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class ProgramacaoOficinaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public int Tempo { get; set; }
    }

    public class DiaUtilAnterior
    {
        public DateTime dtaCalendario { get; set; }
    }

    public class DataAgendamento
    {
        public DateTime DtaAgendamento { get; set; }
    }
}
