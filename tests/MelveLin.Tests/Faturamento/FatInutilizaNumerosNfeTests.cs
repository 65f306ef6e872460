/*
 * Runs GetNroInicial without any database context, so only the order of its required-field checks
 * is under test. Each case expects a 412 and the message for one field.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo.NFe;
using Xunit;

namespace MelveLin.Tests.Faturamento
{
    /// <summary>
    /// Looking up the voided NF-e range of a number asks for company, dealer, series and number, in that order.
    /// </summary>
    public class FatInutilizaNumerosNfeTests
    {
        /// <summary>
        /// Each case fills every field that is checked before the missing one. The message
        /// therefore shows which check runs first: a company of 0, then a dealer of 0, then an
        /// empty series, then a null key number.
        /// </summary>
        [Theory]
        [InlineData(0, 1, "1", "123", "Nenhuma empresa informada!")]
        [InlineData(1, 0, "1", "123", "Nenhuma revenda informada!")]
        [InlineData(1, 1, "", "123", "Falta informar o campo [Série].")]
        [InlineData(1, 1, "1", null, "Falta informar o campo [Número Chave Nota Fiscal].")]
        public void The_first_missing_field_is_reported_with_412_before_any_sql(int empresa, int revenda, string serie, string numero, string mensagem)
        {
            var filtro = new GetNroInicialRequestModel { Empresa = empresa, Revenda = revenda, SerieNotaFiscal = serie, NotaFiscalChaveAcesso = numero };

            var erro = Assert.Throws<BeltaroException>(() => new FatInutilizaNumerosNfeModulo().GetNroInicial(filtro));

            Assert.Equal(412, erro.GetStatusCode());
            Assert.Contains(mensagem, erro.Message);
        }
    }
}
