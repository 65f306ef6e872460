using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using Xunit;

namespace MelveLin.Tests.Fabrica
{
    /// <summary>The RENNOTIA SG part insert's checks, run on a context that answers nothing.</summary>
    public class RennotiaSgItemTests
    {
        [Fact]
        public void The_first_part_of_a_line_with_no_causing_part_passes_the_causing_part_check()
        {
            var contexto = ContextoGravado.Novo();
            contexto.PararEm = "ObterScalar";   // the order-quantity check that follows

            var modulo = ContextoGravado.Modulo<RennotiaSgItemModulo>(contexto.Contexto);

            Assert.Throws<ContextoGravado.Parada>(() => modulo.CriaRegistroRennotiaSgItem(
                new RennotiaSgItemModel { Empresa = 1, Revenda = 1, NroOs = 10, Linha = 1, ItemEstoque = 5, QtdSg = 1 }));
        }
    }
}
