using System.Reflection;
using MelveLin.Controllers.Financeiro.Cadastros;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Financeiro.Modulos;
using Microsoft.AspNetCore.Mvc;
using Xunit;

namespace MelveLin.Tests.Financeiro
{
    /// <summary>The Stone (open banking) account register: a new account and its DDA registration.</summary>
    public class FinContaStoneTests
    {
        [Fact]
        public void A_new_account_asking_for_DDA_is_written_only_with_its_DDA_situation()
        {
            var contexto = ContextoGravado.Novo();
            var controller = new FinContaStoneController(null);
            typeof(FinContaStoneController).GetField("_modulo", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(controller, ContextoGravado.Modulo<FinContaStoneModulo>(contexto.Contexto));

            // The bank is not reachable here, so the DDA situation cannot be obtained.
            var resposta = controller.InsereConta(new FinContaStoneModel { Empresa = 1, Revenda = 1, AccountId = "conta-1", CadastrarContaDDA = "S" });

            Assert.IsType<ObjectResult>(resposta.Result);
            Assert.DoesNotContain(contexto.Sql, sql => sql.Contains("INSERT INTO FIN_CONTA_OPENBANKING"));
        }
    }
}
