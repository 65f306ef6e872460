using MelveLin.Fabrica.RENNOTIA.Modulo;
using Xunit;

namespace MelveLin.Tests.Fabrica
{
    public class RennotiaNomeArquivoTests
    {
        [Theory]
        [InlineData("123", 15, "00123VEGA_00000015.TXT", "00000015")]
        [InlineData("54321", 12345678, "54321VEGA_12345678.TXT", "12345678")]
        public void NomeArquivoVega_NumeroDoArquivoNaPosicaoDez(string concessao, int contador, string esperado, string numArquivo)
        {
            var nome = RENNOTIAParametroModulo.MontaNomeArquivoVega(concessao, contador);

            Assert.Equal(esperado, nome);
            // RennotiaMontaTransmissaoModulo grava NUM_ARQUIVO com nomeArquivo.Substring(10, 8)
            Assert.Equal(numArquivo, nome.Substring(10, 8));
        }

        [Theory]
        [InlineData(1, 99999, 2)]
        [InlineData(99998, 99999, 99999)]
        [InlineData(99999, 99999, 1)]
        [InlineData(0, 99999, 1)]
        public void ContadorDeArquivo_VoltaAUmNoLimiteDaColuna(int atual, int limite, int esperado)
        {
            Assert.Equal(esperado, RENNOTIAParametroModulo.ProximoContador(atual, limite));
        }
    }
}
