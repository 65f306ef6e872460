/*
 * Extends the justification request with the list of blocked appointments it covers.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.CRM;

public class AgendasBloqueadasUsuarioResult : DTO.Requests.CRM.JustificativaAgendasBloqueadasRequest
{
    public List<DadosAgendasBloqueadasUsuarioResult> Agendas { get; set; }
}
