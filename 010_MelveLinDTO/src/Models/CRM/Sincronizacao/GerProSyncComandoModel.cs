namespace MelveLin.DTO.Models.CRM.Sincronizacao
{
    public class GerProSyncComandoModel : GerProSyncComandoBaseModel
    {
        public int Status { get; set; }
        public char? MomentoExecucao { get; set; }
        public long Numero { get; set; }
        public DateTime DtaInclusao { get; set; }
    }
}
