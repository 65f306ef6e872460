namespace MelveLin.DTO.Models.Financeiro.OpenBanking
{
    public class OpenBankingProxyPayloadResponse
    {
        public string eventType { get; set; }
        public string accountId { get; set; }
        public string idempotentEventId { get; set; }
        // The event's own JSON object; each handler reads it into its model.
        public object eventData { get; set; }
    }
}
