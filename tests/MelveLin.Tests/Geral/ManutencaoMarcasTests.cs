using MelveLin.Modulos.Geral.Cadastro;
using Xunit;

namespace MelveLin.Tests.Geral
{
    /// <summary>
    /// The brand insert binds the values the controller passes as parameters, so a name with a
    /// quote needs no literal.
    /// </summary>
    public class ManutencaoMarcasTests
    {
        [Fact]
        public void The_brand_insert_binds_the_controller_values_as_parameters()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.NoContexto(new ManutencaoMarcasModulo(), contexto.Contexto);

            modulo.PostMarcas("FOR", "D'ANGELO", "12", null, null, null, "H3", "N", null, "R1");

            var parametros = contexto.Parametros;
            Assert.Single(parametros);
            object Valor(string nome) => parametros[0].GetType().GetProperty(nome).GetValue(parametros[0]);
            Assert.Equal("FOR", Valor("marca"));
            Assert.Equal("D'ANGELO", Valor("nomeMarca"));
            Assert.Equal("12", Valor("marcaSiga"));
            Assert.Null(Valor("marcaWebmotors"));
            Assert.Null(Valor("sistematica"));
            Assert.Equal("N", Valor("inativa"));
            Assert.Null(Valor("codigoAbrac"));
        }
    }
}
