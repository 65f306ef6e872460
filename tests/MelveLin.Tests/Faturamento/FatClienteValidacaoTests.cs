/*
 * Checks that AlteraRegistroFatCliente validates the client record before it touches the database.
 * The module is built with no context, so each case must fail inside the checks themselves. Each
 * case expects a 412 with the message of the first rule that fails.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using Xunit;

namespace MelveLin.Tests.Faturamento
{
    public class FatClienteValidacaoTests
    {
        [Theory]
        [InlineData(null, null, "Campo obrigatório [NOME] não informado.")]
        [InlineData("ANA", 98765432L, "Número de celular deve possuir 9 dígitos.")]
        public void Updating_a_client_checks_the_required_fields_before_any_sql(string nome, long? celular, string mensagem)
        {
            var request = new FatClienteRequestModel { Registro = new FatClienteModel { Nome = nome, Celular = celular } };

            var erro = Assert.Throws<BeltaroException>(() => new FatClienteModulo().AlteraRegistroFatCliente(request, new FatClienteBaseModel()));

            Assert.Equal(412, erro.GetStatusCode());
            Assert.Contains(mensagem, erro.Message);
        }
    }
}
