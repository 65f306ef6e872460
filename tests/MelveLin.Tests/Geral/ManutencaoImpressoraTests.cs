/*
 * Calls the controller's Put and Post actions directly. For want of a database each one throws a
 * BeltaroException. The test then searches its GetErrorMessage entries for one that starts with
 * the expected statement kind.
 */
using MelveLin.Controllers.Geral.Cadastro;
using MelveLin.DTO.Models.Geral.Cadastro;
using MelveLin.ExceptionManager;
using Xunit;

namespace MelveLin.Tests.Geral
{
    /// <summary>
    /// The printer register (Cadastro/ManutencaoImpressora). No database runs here, so the
    /// statement sent is read from the database error that carries it.
    /// </summary>
    public class ManutencaoImpressoraTests
    {
        [Fact]
        public void Editing_a_printer_sends_an_update_not_an_insert()
        {
            var erro = Assert.Throws<BeltaroException>(() => new ManutencaoImpressoraController().PutManutencaoImpressora(
                new ManutencaoImpressoraModels { empresa = 1, revenda = 2, impressora = 3, descricaoImpressora = "Balcao" }));

            // StartsWith is case-sensitive, so the statement must begin with lowercase "update".
            Assert.Contains(erro.GetErrorMessage(), texto => texto.StartsWith("update GER_IMPRESSORA"));
        }

        [Fact]
        public void Creating_a_printer_with_a_command_reaches_the_database()
        {
            var erro = Assert.Throws<BeltaroException>(() => new ManutencaoImpressoraController().PostManutencaoImpressora(
                new ManutencaoImpressoraModels { empresa = 1, revenda = 2, impressora = 3, descricaoImpressora = "Balcao", comando = "S" }));

            // The same model plus comando "S" has to produce an insert.
            Assert.Contains(erro.GetErrorMessage(), texto => texto.StartsWith("insert into GER_IMPRESSORA"));
        }
    }
}
