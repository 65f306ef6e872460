namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteAlertaModel : FatClienteAlertaBaseModel
    {
        public int Cliente { get; set; }
        public int Sequencia { get; set; }
    }
}
