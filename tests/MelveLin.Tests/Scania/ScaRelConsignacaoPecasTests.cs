/*
 * Calls the private GerarPlanilha of ScaRelConsignacaoPecasService by reflection with four items
 * across two invoices, then checks the cells it lays out. No cell position may be written twice,
 * and the part codes of all items must appear in column 2 in row order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Utils.Excel;
using Xunit;

namespace MelveLin.Tests.Scania
{
    /// <summary>The consignment report sheet: one block per invoice, each followed by all its item rows.</summary>
    public class ScaRelConsignacaoPecasTests
    {
        /// <summary>
        /// All items share every field except invoice and part code. That makes the part code the
        /// only one-character string in a row, so it identifies the row.
        /// </summary>
        private static ScaRelConsignacaoPecasResult Item(int nota, string peca) => new ScaRelConsignacaoPecasResult
        {
            DescLocalOperacao = "LOCAL", DataEntradaSaida = new DateTime(2024, 3, 5), NumeroNotaFiscal = nota,
            NomeCliente = "CLIENTE", DesTipoTransacao = "REMESSA", Quantidade = 1, ItemEstoquePub = peca,
            DescItemEstoque = "PECA " + peca, PrecoAVistaItem = 10
        };

        [Fact]
        public void An_invoice_with_three_items_keeps_them_all_before_the_next_invoice()
        {
            var dados = new List<ScaRelConsignacaoPecasResult> { Item(100, "A"), Item(100, "B"), Item(100, "C"), Item(200, "D") };
            var gerar = typeof(ScaRelConsignacaoPecasService).GetMethod("GerarPlanilha", BindingFlags.NonPublic | BindingFlags.Instance);

            var celulas = ((PlanilhaExcel)gerar.Invoke(new ScaRelConsignacaoPecasService(), new object[] { dados })).Model.Celulas;

            // No cell is written twice, and every part code is still in column 2.
            Assert.DoesNotContain(celulas.GroupBy(c => (c.Linha, c.Coluna)), g => g.Count() > 1);
            // Column 2 may hold other text as well, and keeping only one-character strings drops
            // it, leaving just the part codes.
            var pecas = celulas.Where(c => c.Coluna == 2 && c.Valor is string s && s.Length == 1).OrderBy(c => c.Linha).Select(c => (string)c.Valor);
            Assert.Equal(new[] { "A", "B", "C", "D" }, pecas);
        }
    }
}
