namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClientePagtoModel : FatClientePagtoBaseModel
    {
        public int Cliente { get; set; }
        public int Empresa { get; set; }
        public int Condicao { get; set; }
        public string PreLiberada { get; set; }
    }
}
