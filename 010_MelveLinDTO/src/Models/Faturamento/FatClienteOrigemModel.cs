namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteOrigemModel : FatClienteOrigemBaseModel
    {
        public int Cliente { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Origem { get; set; }
    }
}
