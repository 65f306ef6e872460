/*
 * A request to block the time from DataHoraInicio to DataHoraFim for one Vendedor. It can also
 * carry a Motivo code, its DesMotivoBloqueio text and an IdAgendamentoLanreria.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class BloquearTempoRequest
{
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int Revenda { get; set; }

    [Required]
    public int Usuario { get; set; }

    [Required]
    public int Vendedor { get; set; }


    /// <summary>
    /// Required never fails on DateTime, because a value that was not sent binds as
    /// DateTime.MinValue and still passes.
    /// </summary>
    [Required]
    public DateTime DataHoraInicio { get; set; }

    [Required]
    public DateTime DataHoraFim { get; set; }
    public int? Motivo { get; set; }
    public string? DesMotivoBloqueio { get; set; }
    public int? IdAgendamentoLanreria { get; set; }

}
