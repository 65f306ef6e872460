/*
 * Workshop schedule row for one mechanic and date, optionally linked to an order and its entry
 * numbers.
 */
using System;

namespace MelveLin.DTO.Results.Oficina.ProgramacaoOficina
{
    public class OfiProgramacaoOficinaDataResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public DateTime DtaAgendamento { get; set; }
        public int? NroOs { get; set; }
        public int? NroLancamento { get; set; }
        public int? NroLancamentoOs { get; set; }
    }
}
