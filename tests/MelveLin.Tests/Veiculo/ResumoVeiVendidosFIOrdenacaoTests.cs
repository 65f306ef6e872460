using MelveLin.DTO.Models.Veiculo;
using MelveLin.Veiculo.Modulo;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// Ordering of the F&amp;I sold-vehicles summary (ResumoVeiVendidosFIModulo): vehicle and
    /// new/used may always be ordered by, a code equal to the totalization is refused, unknown codes
    /// are dropped, and the accepted codes become the ORDER BY columns in the order given.
    /// </summary>
    public class ResumoVeiVendidosFIOrdenacaoTests
    {
        [Fact]
        public void An_ordering_code_is_refused_when_it_repeats_the_totalization()
        {
            var modulo = new ResumoVeiVendidosFIModulo();

            Assert.True(modulo.OrdemTotValida("2", "ER"));
            Assert.True(modulo.OrdemTotValida("3", "DV"));
            Assert.False(modulo.OrdemTotValida("1", "ER"));
            Assert.True(modulo.OrdemTotValida("1", "DV"));
            Assert.False(modulo.OrdemTotValida("4", "DV"));
            Assert.True(modulo.OrdemTotValida("4", "ER"));
            Assert.False(modulo.OrdemTotValida("11", "ER"));
        }

        [Fact]
        public void Accepted_codes_become_order_by_columns_in_the_given_order()
        {
            var modulo = new ResumoVeiVendidosFIModulo();

            // 1 (company/branch) is dropped because the report totals by it; 99 is unknown.
            Assert.Equal(" DATAVENDA, VEICULO, NU", modulo.OrdenacaoFormatada(new RelatorioResumoVeiVendidosFIRequestModel { Ordenacao = "4,1,2,99,3", Totalizacao = "ER" }));
            Assert.Equal(" EMPRESA, REVENDA, VEICULO", modulo.OrdenacaoFormatada(new RelatorioResumoVeiVendidosFIRequestModel { Ordenacao = "1,2", Totalizacao = "DV" }));
            Assert.Equal("", modulo.OrdenacaoFormatada(new RelatorioResumoVeiVendidosFIRequestModel { Ordenacao = "", Totalizacao = "ER" }));
        }
    }
}
