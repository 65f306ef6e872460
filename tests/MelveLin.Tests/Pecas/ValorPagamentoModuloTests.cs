using System;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Compartilhado.Modulos;
using Xunit;

namespace MelveLin.Tests.Pecas
{
    // Payment value screen: a percentage of the difference becomes an amount and an amount becomes a
    // percentage (2 places); a payment date becomes a day count from today and may not be in the past.
    public class ValorPagamentoModuloTests
    {
        [Fact]
        public void RetornaValorAlterado_turns_a_percentage_into_an_amount_and_an_amount_into_a_percentage()
        {
            var modulo = new ValorPagamentoModulo();

            Assert.Equal("50.00", modulo.RetornaValorAlterado(25m, 200m, true));
            Assert.Equal("33.33", modulo.RetornaValorAlterado(100m, 300m, false));
        }

        [Fact]
        public void RetornaNumeroDiasDeAcordoComAData_counts_days_from_today_and_refuses_past_or_missing_dates()
        {
            var modulo = new ValorPagamentoModulo();

            Assert.Equal(10, modulo.RetornaNumeroDiasDeAcordoComAData(DateTime.Today.AddDays(10).AddHours(15), 3));

            var passada = Assert.Throws<BeltaroException>(() => modulo.RetornaNumeroDiasDeAcordoComAData(DateTime.Today.AddDays(-1), null));
            Assert.Equal(("Data informada menor que a data de processamento.", 412), (passada.Message, passada.GetStatusCode()));
            Assert.Equal("Necessário enviar a data do pagamento ou o número de dias",
                Assert.Throws<BeltaroException>(() => modulo.RetornaNumeroDiasDeAcordoComAData(null, null)).Message);
        }
    }
}
