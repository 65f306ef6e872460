/*
 * A request placed in a mechanic's agenda, with its entry numbers, an optional divided-schedule
 * flag, optional order and order entry, start and end dates, and the order's optional situation.
 */
using MelveLin.DTO.Models.Oficina;
using System;

namespace MelveLin.DTO.Results.Oficina.ProgramacaoOficina
{
    public class OfiProgramacaoOficinaSolicitacoesAgendaMecanico
    {
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
        public char? AgendamentoDividido { get; set; }
        public int? NroOS { get; set; }
        public int? NroLancamentoOS { get; set; }
        public DateTime DataAgendamento { get; set; }
        public DateTime DataEncerramento { get; set; }
        public OfiOrdemServicoEnumSituacaoOS? SituacaoOS { get; set; }
    }
}
