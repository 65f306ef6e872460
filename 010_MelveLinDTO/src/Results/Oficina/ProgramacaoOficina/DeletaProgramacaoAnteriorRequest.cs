/*
 * Criteria for deleting an earlier workshop schedule entry; mechanic, order number and schedule
 * date are optional.
 */
using System;

namespace MelveLin.DTO.Results.Oficina.ProgramacaoOficina
{
    public class DeletaProgramacaoAnteriorRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? Mecanico { get; set; }
        public int? NroOs { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
        public DateTime? DtaAgendamento { get; set; }
    }
}
