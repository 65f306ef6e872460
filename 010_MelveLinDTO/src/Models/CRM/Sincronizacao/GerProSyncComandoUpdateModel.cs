namespace MelveLin.DTO.Models.CRM.Sincronizacao
{
    /// <summary>
    /// Update parameters: the new values of every column plus the Original* keys of the stored row,
    /// so an update can also change a key and still find the row by its old one.
    /// </summary>
    public class GerProSyncComandoUpdateModel : GerProSyncComandoModel
    {
        public long OriginalNumero { get; set; }

        public GerProSyncComandoUpdateModel(GerProSyncComandoModel registroBase, GerProSyncComandoBaseModel registroOriginal)
        {
            OriginalNumero = registroOriginal.Numero;
            this.Numero = registroBase.Numero;
            this.Status = registroBase.Status;
            this.MomentoExecucao = registroBase.MomentoExecucao;
            this.DtaInclusao = registroBase.DtaInclusao;
            this.Comando = registroBase.Comando;
            this.MensagemExecucao = registroBase.MensagemExecucao;
            this.Usuario = registroBase.Usuario;
        }
    }
}
