/*
 * Agenda-slot requests for a consultant, built on BeltaroAppRequest. The base class holds the
 * consultant, the date range, the slot interval and the daily hour window. The derived request
 * adds Modo and Tipo, and its copying constructor fills every base field from an existing base
 * instance.
 */
using MelveLin.DTO.Models.Geral.Compartilhado;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina;

public class ConsultorHorariosAgendaMelveLinBase : BeltaroAppRequest
{
    [Required]
    public int CodigoConsultor { get; set; }
    [Required]
    public DateTime DataAgendaIni { get; set; }
    [Required]
    public DateTime DataAgendaFim { get; set; }
    [Required]
    public int Intervalo { get; set; }
    [Required]
    public DateTime HoraInicio { get; set; }
    [Required]
    public DateTime HoraFim { get; set; }
    public long? Contato { get; set; }
}

public class ConsultorHorariosAgendaMelveLinRequest : ConsultorHorariosAgendaMelveLinBase
{
    [Required]
    public char Modo { get; set; }
    [Required]
    public char Tipo { get; set; }
    /// <summary>
    /// Declaring the copying constructor removes the implicit parameterless one, so this line keeps
    /// parameterless creation and object initializers working.
    /// </summary>
    public ConsultorHorariosAgendaMelveLinRequest() { }
    public ConsultorHorariosAgendaMelveLinRequest(ConsultorHorariosAgendaMelveLinBase data, char tipo)
    {
        Empresa = data.Empresa;
        Revenda = data.Revenda;
        Usuario = data.Usuario;
        Aplicacao = data.Aplicacao;
        CodigoConsultor = data.CodigoConsultor;
        DataAgendaIni = data.DataAgendaIni;
        DataAgendaFim = data.DataAgendaFim;
        // Modo is always 'A' on this path, and Tipo comes from the argument: new(data, 'X') yields
        // Modo 'A' and Tipo 'X'.
        Modo = 'A';
        Intervalo = data.Intervalo;
        HoraInicio = data.HoraInicio;
        HoraFim = data.HoraFim;
        Contato = data.Contato;
        Tipo = tipo;
    }
}
