/*
 * Feeds FatClienteChavePixModulo inputs that validation alone must reject, so the modules are
 * built with their parameterless constructors and no database context. Each test checks only the
 * BeltaroException that comes back: its 412 status code and a fragment of its message.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using Xunit;

namespace MelveLin.Tests.Faturamento
{
    /// <summary>
    /// A CPF/CNPJ PIX key of a client is checked by its length and check digits before any SQL.
    /// </summary>
    public class FatClienteChavePixTests
    {
        [Theory]
        [InlineData("52998224724", "CPF informado inválido.")]
        [InlineData("11222333000180", "CNPJ informado inválido.")]
        [InlineData("529982247250", "Campo CPF/CNPJ inválido.")]
        public void A_document_key_with_wrong_digits_or_length_is_refused_with_412(string chave, string mensagem)
        {
            // With TipoChavePix 'C' the key is checked as a document. Eleven digits are read as a
            // CPF and fourteen as a CNPJ. Any other length, such as the twelve digits of the third
            // case, gets the generic CPF/CNPJ message instead. The client number is set so that
            // only the key itself can fail.
            var chavePix = new FatClienteChavePixModel { Cliente = 1, ChavePix = chave, TipoChavePix = 'C', TipoContaPix = "C" };

            var erro = Assert.Throws<BeltaroException>(() => new FatClienteChavePixModulo().CadastrarDadosClienteChavePix(chavePix));

            Assert.Equal(412, erro.GetStatusCode());
            Assert.Contains(mensagem, erro.Message);
        }

        [Fact]
        public void Listing_the_keys_without_a_client_is_refused_with_412()
        {
            // A null client must be refused at the start, before any query is attempted.
            var erro = Assert.Throws<BeltaroException>(() => new FatClienteChavePixModulo().ObterListaDadosClienteChavePix(null));

            Assert.Equal(412, erro.GetStatusCode());
            Assert.Contains("Cliente inválido", erro.Message);
        }
    }
}
