/*
 * Public fields for one query's row: weekend and holiday settings, the vehicle,
 * MinimoHorasAgendamento as a DateTime?, maintenance group, last booking and planned date.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class InserirOkConsultaSqlModel
    {
        public string? Veiculo;
        public string? ConsiderarFinalDeSemana;
        public string? Feriado;
        public string? ParFeriado;
        public DateTime? MinimoHorasAgendamento;
        public int? GrupoManutencao;
        public DateTime? DataUltimaAgenda;
        public DateTime DataEntregaPrevista;
    }
}
