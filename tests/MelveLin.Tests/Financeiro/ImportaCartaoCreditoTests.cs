/*
 * Drives the card statement import without files on disk or a database. Fixed-position records are
 * built in memory from a template of zeros, and private import steps run by reflection with a
 * title module on a ContextoGravado context. One test parses a three-line file through the public
 * CriaTempLayout under the pt-BR culture. The others feed single parsed records to private steps,
 * or call Recalcula on a prepared grid, and read the grid rows the module produced.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using MelveLin.Application.Financeiro.Modulo;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;
using MelveLin.Financeiro.Modulos;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace MelveLin.Tests.Financeiro
{
    /// <summary>
    /// The card statement import: the Cielo fixed-position file and the grid recalculation after it.
    /// </summary>
    public class ImportaCartaoCreditoTests
    {
        /// <summary>A 250-position record (layout 013/014) of zeros with the given fields put at their 0-based positions.</summary>
        private static string Registro(params (int posicao, string valor)[] campos)
        {
            // Starting from 250 zeros means every field not given reads as zero.
            var linha = new StringBuilder(new string('0', 250));
            foreach (var (posicao, valor) in campos)
            {
                // Remove then Insert overwrites in place and keeps the length at 250; a value
                // running past the end makes Remove throw.
                linha.Remove(posicao, valor.Length).Insert(posicao, valor);
            }
            return linha.ToString();
        }

        private const BindingFlags Privado = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>Runs a private import step with no title found for any line and returns the grid rows it added.</summary>
        private static List<CartoesCreditoModel> ImportaSemTitulos(string metodo, params object[] args)
        {
            var contexto = ContextoGravado.Novo();
            // Empty list answers make the title lookups find nothing.
            contexto.ListasVazias = true;
            var modulo = new ImportaCartaoCreditoModulo();
            typeof(ImportaCartaoCreditoModulo).GetField("FinTituloModulo", Privado).SetValue(modulo, new FinTituloModulo(contexto.Contexto));
            typeof(ImportaCartaoCreditoModulo).GetMethod(metodo, Privado).Invoke(modulo, args);
            // The rows a step adds land in the private ObterGrids list, read back after the step
            // runs.
            return (List<CartoesCreditoModel>)typeof(ImportaCartaoCreditoModulo).GetField("ObterGrids", Privado).GetValue(modulo);
        }

        [Fact]
        public void A_Cielo_sales_summary_reads_the_reseller_flag_and_the_fee_at_their_positions()
        {
            // Header record: type 0 at position 0, three dates, and the layout code 013 at
            // position 70.
            var header = Registro((0, "0"), (11, "20240115"), (19, "20240101"), (27, "20240115"), (42, "CIELO"), (47, "03"), (70, "013"));
            // Summary record type 1; fee 0250 at 209 reads 2.50 with two implied decimals, tariff
            // 01234 at 213 reads 12.34, and guarantee fee 0150 at 218 reads 1.50.
            var resumo = Registro((0, "1"), (11, "1234567"), (25, "240110"), (31, "240210"), (37, "240111"),
                (138, "R"), (139, "240110"), (209, "0250"), (213, "01234"), (218, "0150"));
            // Trailer record type 9 holding 3, the number of lines in the file.
            var trailer = Registro((0, "9"), (1, "00000000003"));
            // CRLF ends every line, the trailer included.
            var bytes = Encoding.ASCII.GetBytes(string.Join("\r\n", header, resumo, trailer) + "\r\n");

            var cultura = CultureInfo.CurrentCulture;
            // Decimal and date parsing depend on the current culture, so the test parses under the
            // one the application runs with.
            CultureInfo.CurrentCulture = new CultureInfo("pt-BR");   // the culture Startup sets
            // The finally block restores the previous culture even when an assertion fails, so
            // later tests on this thread are not affected.
            try
            {
                // Layout "C" picks the fixed-position parser; the bytes are wrapped in a FormFile
                // the way an upload arrives.
                var cielo = ImportaCartaoCreditoModulo.CriaTempLayout("C", new FormFile(new MemoryStream(bytes), 0, bytes.Length, "arquivo", "cielo.txt"));

                var detalhe = Assert.Single(cielo.RegistroDetalhe);
                Assert.Equal("R", detalhe.IdRevenda);                                  // position 138, before the capture date
                // 240110 at position 139 is read as yymmdd: 10 January 2024.
                Assert.Equal(new DateTime(2024, 1, 10), detalhe.DtaCapt.Date);
                Assert.Equal(2.50m, detalhe.TaxaComis);
                Assert.Equal(12.34m, detalhe.Tarifa);                                  // 213-215 and decimals 216-217
                Assert.Equal(1.50m, detalhe.TaxaGarant);                               // from 218 on
            }
            finally
            {
                CultureInfo.CurrentCulture = cultura;
            }
        }

        [Fact]
        public void In_credit_only_mode_a_credit_equal_to_the_title_net_leaves_no_difference()
        {
            // Credit-only import: the title of 100.00 was credited 97.50, so the gap became its discount.
            var grid = new ObterGridModel
            {
                CartoesCreditoModel = new List<CartoesCreditoModel>
                {
                    new CartoesCreditoModel { Sequencia = 1, Titulo = 10, Importa = "S", ValCredito = 97.50m, ValTitulo = 100m, ValDesconto = 2.50m }
                }
            };

            // Layout 0 with SomenteCredito set is the credit-only mode the test name covers.
            var recalculado = new ImportaCartaoCreditoModulo().Recalcula(grid, new InicialImportacaoRequest { Layout = 0, SomenteCredito = true },
                false, 0, 0, false, "btnIniciaImportacao");

            // Worked numbers: title 100.00 less discount 2.50 is 97.50, the same as the credit, so
            // the difference is 0.
            Assert.Equal(0m, recalculado.Diferenca);
            // The net value is the credited 97.50.
            Assert.Equal(97.50m, recalculado.ValorLiquido);
        }

        [Fact]
        public void An_Equals_payment_with_the_gross_value_option_credits_the_gross_value()
        {
            var reg04 = new LayoutEqualsModel
            {
                CodigoAutorizacao = "123456", NSULoja = "", NSURede = "0", ValorBrutoRede = 100m, ValorLiquidoRede = 97.50m,
                DataPagamentoRede = "20240115", DataVenda = "20240110"
            };

            // Record type "04" of layout 3 with ConsiderarValorBruto on.
            var linhas = ImportaSemTitulos("ImportaDTEF", "04", new InicialImportacaoRequest { Layout = 3, Filiais = "1.1", Banco = "1", ConsiderarValorBruto = true }, reg04, "1", 0, true);

            // With the gross option the credit is ValorBrutoRede 100, not the net 97.50.
            Assert.Equal(100m, Assert.Single(linhas).ValCredito);
        }

        [Fact]
        public void A_line_whose_resumo_status_is_not_the_configured_one_is_a_receivable_not_an_advance()
        {
            // The summary status is read from positions 30 to 31 and compared with the configured
            // status "AN".
            var layout = new FinLayoutCartaoModel { IniStatusResumoVenda = 30, FimStatusResumoVenda = 31, StatusResumoVenda = "AN" };
            var linha = new LayoutOutrosModel { StatusResumoVenda = "PG" };
            var valores = new GravaAntecipacaoModel
            {
                ValDocumento = "0", ValResumoVenda = "555", ValStatusResumoVenda = "PG", ValStatus = "AC", ValParcela = "01", ValNSU = "", ValValor = 100m
            };

            // The line's status "PG" differs from "AN", so it must be treated as a receivable.
            var linhas = ImportaSemTitulos("OutrosGravaAnteRegi", new InicialImportacaoRequest { Filiais = "1.1", Banco = "1" }, layout, valores, linha);

            Assert.Equal("N", Assert.Single(linhas).Importa);                  // an advance ("A") would come in as "P"
        }
    }
}
