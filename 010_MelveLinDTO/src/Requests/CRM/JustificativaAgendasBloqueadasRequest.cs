/*
 * Bundles a DateTime, an integer reason code and two free-text strings, with no validation
 * attributes.
 */
using System;
namespace MelveLin.DTO.Requests.CRM;

public class JustificativaAgendasBloqueadasRequest
{
    public DateTime DataAgenda { get; set; }
    public int MotivoBloqueio { get; set; }
    public string DescricaoMotivo { get; set; }
    public string Justificativa { get; set; }
}
