namespace MelveLin.DTO.Models.CRM.Sincronizacao
{
    /// <summary>
    /// Full sync command: inherits Numero and adds Status, an optional MomentoExecucao char,
    /// inclusion date, Comando text, execution message and Usuario.
    /// </summary>
    public class GerProSyncComandoModel : GerProSyncComandoBaseModel
    {
        public int Status { get; set; }
        public char? MomentoExecucao { get; set; }
        public DateTime DtaInclusao { get; set; }
        public string Comando { get; set; }
        public string MensagemExecucao { get; set; }
        public int Usuario { get; set; }
    }
}
