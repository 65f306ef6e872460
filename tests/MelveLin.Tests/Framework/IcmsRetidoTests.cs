using MelveLin.Utils.CNPComponentes;
using Xunit;

namespace MelveLin.Tests.Framework
{
    public class IcmsRetidoTests
    {
        // item 1000, IPI 100, margin 40%, own rate 12%, ST rate 18%
        [Theory]
        [InlineData('V', "N", 0, 0, 1400.00, 132.00, 120.00)]     // base 1000 * 1.4; 1400*18% - 120
        [InlineData('V', "S", 0, 0, 1540.00, 157.20, 120.00)]     // IPI in the base: 1100 * 1.4
        [InlineData('V', "N", 50, 0, 700.00, 6.00, 120.00)]       // half the base is taxed
        [InlineData('V', "N", 0, 5, 1000.00, 50.00, 120.00)]      // average tax burden 5% over the value
        [InlineData('B', "N", 0, 0, 2000.00, 240.00, 120.00)]     // base given: 2000*18% - 120
        [InlineData('P', "N", 0, 0, 1000.00, 20.00, 100.00)]      // rate difference 12% - 10%
        [InlineData('N', "N", 0, 0, 0, 0, 0)]                     // no ST
        public void Icms_retido_by_basis(char basis, string somaIpi, double pctBase, double cargaMedia, double baseEsperada, double valorEsperado, double proprioEsperado)
        {
            var r = CNPUtils.CalculaValorICMSRetido(basis, 100, 40, 2000, 1000, 12, 18, 10, "SP",
                PctCargaTribMedia: cargaMedia, somaIpiIcmsCalcST: somaIpi, pctBaseIcmsRetido: pctBase);

            Assert.Equal(baseEsperada, r.BaseFIcmsRetido, 2);
            Assert.Equal(valorEsperado, r.ValorIcmsRetido, 2);
            Assert.Equal(proprioEsperado, r.ValorIcmsOperacaoPropria, 2);
        }

        // DIFAL "base dupla": (1000 - 120) / (1 - rate); FCP 2% joins the rate when fcpCompoeDifal is 'S'
        [Theory]
        [InlineData('N', 1073.17, 73.17, 21.46)]   // 880 / 0.82; *18% - 120; FCP 2% of the base
        [InlineData('S', 1100.00, 78.00, 22.00)]   // 880 / 0.80
        public void Icms_retido_by_difal(char fcpCompoeDifal, double baseEsperada, double valorEsperado, double fcpEsperado)
        {
            var r = CNPUtils.CalculaValorICMSRetido('V', 0, 0, 0, 1000, 12, 18, 12, "SP", ufCliente: "MG",
                fcpCompoeDifal: fcpCompoeDifal, aliqFCPST: 2);

            Assert.Equal(baseEsperada, r.BaseFIcmsRetido, 2);
            Assert.Equal(valorEsperado, r.ValorIcmsRetido, 2);
            Assert.Equal(fcpEsperado, r.ValorFCP, 2);
        }

        [Theory]
        [InlineData(2, 100, 0, 40, 18, 280.00, 14.40)]   // base 200 * 1.4; 280*18% - 200*18%
        [InlineData(1, 0, 500, 30, 12, 650.00, 18.00)]   // no own-operation base: the item value
        public void Icms_retido_da_operacao_propria(double qtd, double baseOp, double valorItem, double margem, double aliq, double baseEsperada, double valorEsperado)
        {
            var r = CNPUtils.CalculaValorICMSRetidoOP(qtd, baseOp, valorItem, margem, aliq);

            Assert.Equal(baseEsperada, r.BaseIcmsRetido, 2);
            Assert.Equal(valorEsperado, r.ValorIcmsRetido, 2);
        }
    }
}
