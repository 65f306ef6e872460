namespace MelveLin.DTO.Models.Financeiro.OpenBanking
{
    public class OpenBankingProxyPayloadResponse
    {
        public string eventType { get; set; }
        public string accountId { get; set; }
        public string eventData { get; set; }
    }
}
