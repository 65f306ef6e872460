using MelveLin.DTO.Models.Faturamento;
using Newtonsoft.Json;
using Xunit;

namespace MelveLin.Tests.Financeiro
{
    public class FinanceiroRulesTests
    {
        [Fact]
        public void PagarMe_charge_event_is_read_from_the_proxy_message()
        {
            const string mensagem = @"{""Payload"":{""EventType"":""charge.paid"",""AccountId"":""acc_1"",""MessageId"":""hook_1"",
                ""Data"":{""id"":""ch_1"",""code"":""123456"",""amount"":15050,""paid_amount"":15050,""paid_at"":""2026-01-02T10:00:00Z"",
                ""payment_method"":""credit_card"",""order"":{""id"":""or_9""},
                ""metadata"":{""scheme_name"":""VISA"",""installment_quantity"":3,""account_funding_source"":""credit"",""authorization_code"":""A1""}}}}";

            var response = JsonConvert.DeserializeObject<PagarMeResponse>(mensagem);

            Assert.Equal("charge.paid", response.Payload.EventType);
            Assert.Equal(150.50, response.Payload.Data.Amount / 100d);
            Assert.Equal("or_9", response.Payload.Data.Order.Id);
            Assert.Equal(3, response.Payload.Data.Metadata.InstallmentQuantity);
            Assert.Equal("credit", response.Payload.Data.Metadata.AccountFundingSource);
        }
    }
}
