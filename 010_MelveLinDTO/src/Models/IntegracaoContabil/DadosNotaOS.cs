namespace MelveLin.DTO.Models.IntegracaoContabil
{
    /// <summary>
    /// Fiscal header figures of an issued invoice read for accounting integration. The entry
    /// history uses the invoice number and, for a service invoice, the NFS-e key ("NFS-e:number").
    /// </summary>
    public class DadosNotaOS
    {
        public long NumeroNotaFiscal { get; set; }
        public string? NfseChaveAcesso { get; set; }
    }
}
