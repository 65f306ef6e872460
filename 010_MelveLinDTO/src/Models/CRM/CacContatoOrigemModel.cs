namespace MelveLin.DTO.Models.CRM
{
    public class CacContatoOrigemModel
    {
        public string Origem { get; set; }
    }
}
