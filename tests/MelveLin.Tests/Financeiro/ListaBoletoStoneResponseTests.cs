/*
 * Deserializes a slip list reply with Newtonsoft.Json and checks that a null registered_at on one
 * slip does not stop the list from loading, with both ids kept in order.
 */
using MelveLin.DTO.Responses.OpenBanking;
using Newtonsoft.Json;
using Xunit;

namespace MelveLin.Tests.Financeiro
{
    /// <summary>The slip list that StoneOpenBankingModulo.ListarBoletosGerados reads from the bank's reply.</summary>
    public class ListaBoletoStoneResponseTests
    {
        [Fact]
        public void A_list_with_an_unregistered_slip_loads()
        {
            var lista = JsonConvert.DeserializeObject<ListaBoletoStoneResponse>(
                "{\"data\":[{\"id\":\"b1\",\"registered_at\":null},{\"id\":\"b2\",\"registered_at\":\"2024-03-04T10:00:00Z\"}]}");

            Assert.Equal(new[] { "b1", "b2" }, lista.Data.ConvertAll(d => d.Id));
        }
    }
}
