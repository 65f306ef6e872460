namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteBensModel : FatClienteBensBaseModel
    {
        public int Cliente { get; set; }
        public int Sequencia { get; set; }
    }
}
