namespace MelveLin.DTO.Models.CRM
{
    public class CacLigacaoCentralModel : CacLigacaoCentralBaseModel
    {
        public string TipoCentral { get; set; }
        public int CentralTelefonica { get; set; }
    }
}
