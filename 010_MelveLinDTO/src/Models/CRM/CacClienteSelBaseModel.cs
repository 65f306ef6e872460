namespace MelveLin.DTO.Models.CRM
{
    public class CacClienteSelBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
