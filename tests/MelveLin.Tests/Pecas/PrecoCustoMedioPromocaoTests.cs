using MelveLin.Pecas.Model;
using Xunit;

namespace MelveLin.Tests.Pecas
{
    // Promotion history keeps the average cost: stock value over book quantity, 2 places, 0 when it cannot be worked out.
    public class PrecoCustoMedioPromocaoTests
    {
        [Fact]
        public void CalculaPrecoCusto_divides_stock_value_by_book_quantity_and_gives_0_without_quantity()
        {
            var modulo = new PecItemPromocaoHistoricoModulo();

            Assert.Equal(333.33m, modulo.CalculaPrecoCusto(1000m, 3));
            Assert.Equal(66.67m, modulo.CalculaPrecoCusto(200m, 3));
            Assert.Equal(0m, modulo.CalculaPrecoCusto(1000m, 0));
        }
    }
}
