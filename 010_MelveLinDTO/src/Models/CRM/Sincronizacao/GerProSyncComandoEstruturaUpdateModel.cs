namespace MelveLin.DTO.Models.CRM.Sincronizacao
{
    /// <summary>
    /// Pairs a full command as new data with a separate base holding only a Numero, so the two
    /// Numero values stay apart and may differ.
    /// </summary>
    public class GerProSyncComandoEstruturaUpdateModel
    {
        public GerProSyncComandoModel NovosDadosRegistro { get; set; }
        public GerProSyncComandoBaseModel IdentificadorRegistro { get; set; }
    }
}
