using MelveLin.ExceptionManager;
using MelveLin.Modulos.Veiculo.Cadastro;
using MelveLin.Utils.Geral;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// Vehicle filter types: the description comes as the controller sends it (CharToString). With
    /// no database server the statement ends in the connection's error, which carries the SQL and
    /// its parameters.
    /// </summary>
    public class VeiFiltroVeiculoTests
    {
        [Fact]
        public void A_description_with_a_quote_goes_to_the_insert_as_a_parameter()
        {
            var erro = Assert.IsType<BeltaroException>(Record.Exception(() => new VeiFiltroVeiculoModulo().PostFiltros(1, 7, GeralUtils.CharToString("Peças D'Água"))));

            var mensagem = erro.GetErrorMessage();
            Assert.DoesNotContain("Água", mensagem[3]);
            Assert.Contains("\"descricao\":\"Peças D'Água\"", mensagem[4]);
        }
    }
}
