namespace MelveLin.DTO.Models.CRM.Sincronizacao
{
    /// <summary>
    /// Empty class: no members, so it carries no data.
    /// </summary>
    public class ConsultaManutencaoComandosResponse
    {
    }
}
