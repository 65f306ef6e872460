/*
 * ObterModelo turns the stored Dealerfras text into a single character: null and empty text both
 * give 'N', and "S" stays 'S'.
 */
using MelveLin.DTO.Results.Fabrica.Scania;
using Xunit;

namespace MelveLin.Tests.Scania
{
    /// <summary>The coded complaint model built from a stored complaint row (ScaDadosGarantiaTodosService).</summary>
    public class ScaDadosGarantiaReclamacaoResultTests
    {
        [Theory]
        [InlineData(null, 'N')]
        [InlineData("", 'N')]
        [InlineData("S", 'S')]
        public void A_row_with_or_without_a_dealer_flag_builds_its_model(string dealerfras, char esperado)
        {
            Assert.Equal(esperado, new ScaDadosGarantiaReclamacaoResult { Dealerfras = dealerfras }.ObterModelo().Dealerfras);
        }
    }
}
