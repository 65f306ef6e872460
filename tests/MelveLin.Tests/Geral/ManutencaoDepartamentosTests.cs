/*
 * Calls PostDepartamento and PutDepartamento directly with 21 controller-style arguments. Each
 * call fails for want of a server, and the test inspects the BeltaroException's GetErrorMessage
 * entries. Entry 3 must not hold the name, while entry 4 must hold it as a JSON parameter.
 */
using System.Linq;
using MelveLin.ExceptionManager;
using MelveLin.Modulos.Geral.Cadastro;
using MelveLin.Utils.Geral;
using Xunit;

namespace MelveLin.Tests.Geral
{
    /// <summary>
    /// Department upkeep: the fields come as the controller sends them (NumberToString/CharToString).
    /// With no database server the statement ends in the connection's error, which carries the SQL
    /// and its parameters.
    /// </summary>
    public class ManutencaoDepartamentosTests
    {
        /// <summary>
        /// Three numbers, the name and 17 nulls make 21 values, indexed c[0] to c[20] below.
        /// </summary>
        static object[] Campos(string nome) => new object[] { GeralUtils.NumberToString(1), GeralUtils.NumberToString(1), GeralUtils.NumberToString(5), GeralUtils.CharToString(nome) }
            .Concat(Enumerable.Repeat(GeralUtils.CharToString(null), 17)).ToArray();

        [Fact]
        public void A_name_with_a_quote_goes_to_the_insert_as_a_parameter()
        {
            var c = Campos("Peças D'Água");

            // Assert.IsType checks the exact type, so a class derived from BeltaroException would
            // fail.
            var erro = Assert.IsType<BeltaroException>(Record.Exception(() => new ManutencaoDepartamentosModulo().PostDepartamento(c[0], c[1], c[2], c[3], c[4], c[5], c[6], c[7], c[8], c[9], c[10], c[11], c[12], c[13], c[14], c[15], c[16], c[17], c[18], c[19], c[20])));

            var mensagem = erro.GetErrorMessage();
            // The accented part of the name is missing from the statement, so the name was not
            // spliced into the SQL text.
            Assert.DoesNotContain("Água", mensagem[3]);
            Assert.Contains("\"nome\":\"Peças D'Água\"", mensagem[4]);
        }

        [Fact]
        public void A_name_with_a_quote_goes_to_the_update_as_a_parameter()
        {
            var c = Campos("Peças D'Água");

            var erro = Assert.IsType<BeltaroException>(Record.Exception(() => new ManutencaoDepartamentosModulo().PutDepartamento(c[0], c[1], c[2], c[3], c[4], c[5], c[6], c[7], c[8], c[9], c[10], c[11], c[12], c[13], c[14], c[15], c[16], c[17], c[18], c[19], c[20])));

            var mensagem = erro.GetErrorMessage();
            Assert.DoesNotContain("Água", mensagem[3]);
            Assert.Contains("\"nome\":\"Peças D'Água\"", mensagem[4]);
        }
    }
}
