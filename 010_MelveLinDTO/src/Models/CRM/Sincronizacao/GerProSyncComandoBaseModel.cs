namespace MelveLin.DTO.Models.CRM.Sincronizacao
{
    /// <summary>
    /// Base holding the long Numero that GerProSyncComandoModel inherits.
    /// </summary>
    public class GerProSyncComandoBaseModel
    {
        public long Numero { get; set; }
    }
}
