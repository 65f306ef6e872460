namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteBensModel : FatClienteBensBaseModel
    {
        public int Cliente { get; set; }
        public int Sequencia { get; set; }
        public string Descricao { get; set; }
        public string Tipo { get; set; }
        public string Valatual { get; set; }
        public string Valonus { get; set; }
    }
}
