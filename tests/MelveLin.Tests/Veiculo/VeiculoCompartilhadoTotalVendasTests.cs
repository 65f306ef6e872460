using MelveLin.Veiculo.Modulo;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// Sales total of the shared vehicle stock/sales query (CalculaTotalVendas): sold and
    /// direct-sale counts are added and returns subtracted, each only when its filter is on.
    /// </summary>
    public class VeiculoCompartilhadoTotalVendasTests
    {
        [Fact]
        public void Each_count_enters_the_total_only_when_its_filter_is_on()
        {
            Assert.Equal(11, VeiculoCompartilhadoModulo.CalculaTotalVendas(true, 10, true, 3, true, 2));
            Assert.Equal(13, VeiculoCompartilhadoModulo.CalculaTotalVendas(true, 10, true, 3, false, 2));
            Assert.Equal(8, VeiculoCompartilhadoModulo.CalculaTotalVendas(true, 10, false, 3, true, 2));
            Assert.Equal(1, VeiculoCompartilhadoModulo.CalculaTotalVendas(false, 10, true, 3, true, 2));
            Assert.Equal(-2, VeiculoCompartilhadoModulo.CalculaTotalVendas(false, 10, false, 3, true, 2));
            Assert.Equal(0, VeiculoCompartilhadoModulo.CalculaTotalVendas(false, 10, false, 3, false, 2));
        }
    }
}
