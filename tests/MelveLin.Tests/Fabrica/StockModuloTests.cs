using MelveLin.Fabrica.PRIRALOR.Modulo;
using Xunit;

namespace MelveLin.Tests.Fabrica
{
    /// <summary>The PRIRALOR stock send: the local statuses put into the vehicle query's IN list.</summary>
    public class StockModuloTests
    {
        [Fact]
        public void No_mapped_stock_status_gives_an_IN_list_that_still_parses()
        {
            var contexto = ContextoGravado.Novo();
            contexto.ListasVazias = true;

            Assert.Equal("NULL", ContextoGravado.Modulo<StockModulo>(contexto.Contexto).GetSqlCodigosEstoque());
        }
    }
}
