using System.Collections.Generic;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Gerencial.Modulos.PecasPe;
using Xunit;

namespace MelveLin.Tests.Gerencial
{
    /// <summary>
    /// Management parts reports: plain input, no database server, so a job that gets as far
    /// as its first query ends in the module's own error for the missing server.
    /// </summary>
    public class GerencialPecasVendedorTests
    {
        [Fact]
        public void Parts_seller_detail_for_several_branches_reaches_the_database()
        {
            var consulta = new GerencialConsultaModel { codigoFilial = "1.1", empresaRevenda = "1.1,1.2" };

            var erro = Record.Exception(() => new PecasVendedorModulo().ExecutaConsultaPecasVendedorAnalitico(
                new Dictionary<string, string>(), consulta, new FiltrosPecasVendedor()));

            Assert.IsType<BeltaroException>(erro);
        }
    }
}
