namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteRegiaoModel : FatClienteRegiaoBaseModel
    {
        public int Cliente { get; set; }
        public int Regiao { get; set; }
    }
}
