namespace MelveLin.DTO.Models.Faturamento
{
    public class PagarMeResponse
    {
        public string Payload { get; set; }
    }
}
