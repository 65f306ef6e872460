namespace MelveLin.DTO.Models.Faturamento
{
    public class ReimprimeNfRequest
    {
        public int Usuario { get; set; }
        public string RetAutoservice { get; set; }
    }
}
