/*
 * Reuses CRM.ObterAgendasJustificadasResult under a report-specific name and adds no members.
 */
namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class DesbloqueioAgendasResult : CRM.ObterAgendasJustificadasResult
    {
    }
}
