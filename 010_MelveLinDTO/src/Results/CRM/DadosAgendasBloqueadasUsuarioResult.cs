/*
 * Describes one blocked appointment. The time arrives as a separate string from the DateTime
 * DtaAgendamento, so the two are kept in step by the filler.
 */
using System;

namespace MelveLin.DTO.Results.CRM;

public class DadosAgendasBloqueadasUsuarioResult
{
    public string Hora { get; set; }
    public string Atividade { get; set; }
    public string Comentario { get; set; }
    public long Ficha { get; set; }
    public string NomeCliente { get; set; }
    public string DesModelo { get; set; }
    public string Potencial { get; set; }
    public DateTime DtaAgendamento { get; set; }
}
