/*
 * Groups two mechanic reschedule actions, either of which may be null. One pastes a slot to a new
 * mechanic and date; the other shifts a base slot by Minutos.
 */
using System;

namespace MelveLin.DTO.Models.Oficina;

public class ReagendamentoAgendaMecanico
{
    public ColarAgendamento BotaoColar { get; set; }

    public AnteciparAtrasar AnteciparAtrasar { get; set; }
}

public class AnteciparAtrasar
{
    public AgendamentoMecanicoRequest AgendamentoBase { get; set; }

    public int Minutos { get; set; }
}

public class ColarAgendamento : AgendamentoMecanicoRequest
{
    public int EmpresaAtual { get; set; }

    public int RevendaAtual { get; set; }

    public long ContatoAtual { get; set; }

    public int NovoMecanico { get; set; }

    public DateTime NovaDtaAgendamento { get; set; }
}
