/*
 * Calls two entry invoice screen modules directly on their requests, with no database.
 * AliquotaIpiExit recalculates ValIpi from the rate, the item total and the import tax.
 * ValidaTotaliza throws a BeltaroException with status 208 when the print question has no answer.
 */
using MelveLin.Application.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using Xunit;

namespace MelveLin.Tests.Faturamento
{
    /// <summary>
    /// Entry invoice screen rules that need no database: the IPI of an item and the print
    /// question asked before totalling.
    /// </summary>
    public class FatApplicationMovimentoTests
    {
        [Fact]
        public void IPI_of_an_item_is_the_rate_over_the_item_total_plus_the_import_tax()
        {
            // ValIpi starts at 10, so the expected 12 shows the value is recomputed while CalcIpi
            // is on rather than kept.
            var request = new AliquotaIpiExitRequest
            {
                VariaveisDinamicas = new VariaveisDinamicasItemNota { CalcIpi = true },
                ValTotalNotaItem = 100m,
                ImpostoImportacao = 20m,
                AliquotaIpi = 10,
                ValIpi = 10m
            };

            var resultado = new FatApplicationMovimentoItemModulo().AliquotaIpiExit(request);

            // 10% of (100 + 20).
            Assert.Equal(12m, resultado.ValIpi);
        }

        [Fact]
        public void Totalling_without_an_answer_to_the_print_question_asks_it()
        {
            var request = new ValidaTotalizaRequest { TipoIndustrializacao = 'N' };

            // Only TipoIndustrializacao is set, so the request carries no answer to the print
            // question.
            var erro = Assert.Throws<BeltaroException>(() => new FatApplicationMovimentoCapaModulo().ValidaTotaliza(request));

            Assert.Equal(208, erro.GetStatusCode());
        }
    }
}
