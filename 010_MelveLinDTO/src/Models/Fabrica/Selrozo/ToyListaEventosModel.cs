/*
 * Records events with their first and last send dates, attempt count, status and error code and
 * text. ToyListaEventosAtualizaStatusModel names one event by Id, Empresa, Revenda and Evento.
 * ToyListaEventosXMLModel stores the request and response text for an event.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class ToyListaEventosModel
{
    public int Id { get; set; }
    public int? Empresa { get; set; }
    public int? Revenda { get; set; }
    public long? Contato { get; set; }
    public long? Ficha { get; set; }
    public string? Evento { get; set; }
    public DateTime? DtaEvento { get; set; }
    public DateTime? DtaPrimeiroEnvio { get; set; }
    public DateTime? DtaUltimoEnvio { get; set; }
    public string? Status { get; set; }
    public int? Tentativas { get; set; }
    public string? CodErro { get; set; }
    public string? DescErro { get; set; }
    public string? Chassi { get; set; }
    public int? IdAtividade { get; set; }
    public int? IdUsuario { get; set; }
}

public class ToyListaEventosAtualizaStatusModel
{
    public int Id { get; set; }
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public string? Evento { get; set; }
}

public class ToyListaEventosXMLModel
{
    public int Id { get; set; }
    /// <summary>
    /// IdEvento points to an event record's Id, while Id is this record's own key.
    /// </summary>
    public int IdEvento { get; set; }
    public string Request { get; set; }
    public string Response { get; set; }
}
