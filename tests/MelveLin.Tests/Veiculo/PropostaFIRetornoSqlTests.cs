using System.Text.RegularExpressions;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.VeiculoCompartilhado.Modulo;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// F&amp;I returns of a proposal (PropostaModulo): the update of a return recomputes the
    /// commission as percentage x return / 100 and always writes commission and percentage (NULL
    /// when absent); the account list filters by return type and entry type unless blank or "*".
    /// </summary>
    public class PropostaFIRetornoSqlTests
    {
        /// <summary>
        /// Collapses every whitespace run into one space, so multi-line SQL can be matched with
        /// EndsWith; "A\n   B" becomes "A B".
        /// </summary>
        private static string Compacto(string sql) => Regex.Replace(sql, @"\s+", " ");

        [Theory]
        // Stored commission disagrees with 2% of 1200: replaced by 24.
        [InlineData(1200.0, 10.0, 2.0, 24.0, " VAL_COMISSAO = 24.00, ", " PER_COMISSAO = 2.00, ")]
        // No commission sent: derived from 2.5% of 1200.
        [InlineData(1200.0, null, 2.5, 30.0, " VAL_COMISSAO = 30.00, ", " PER_COMISSAO = 2.50, ")]
        // Percentage without a return: the commission is cleared.
        [InlineData(null, 50.0, 2.0, null, " VAL_COMISSAO = NULL, ", " PER_COMISSAO = 2.00, ")]
        // No percentage: the commission sent is kept as it is.
        [InlineData(1200.0, 40.0, null, 40.0, " VAL_COMISSAO = 40.00, ", " PER_COMISSAO = NULL, ")]
        public void Updating_a_return_recomputes_the_commission_from_percentage_and_return(
            double? valorRetorno, double? comissao, double? percentual, double? comissaoEsperada, string trechoComissao, string trechoPercentual)
        {
            // Only the three nullable values vary between cases; the keys and Situacao stay fixed
            // so the WHERE clause is the same each time.
            var retorno = new DetalhesRetornoFIModel
            {
                Empresa = 1,
                Revenda = 2,
                Proposta = 345,
                Negociacao = 1,
                Sequencia = 3,
                Retorno = valorRetorno,
                ValorComissao = comissao,
                ComissaoPercentual = percentual,
                Situacao = "A"
            };

            // The call also writes the recomputed commission back into retorno, which is why the
            // model is checked after it as well as the SQL.
            var sql = new PropostaModulo().MontaSqlUpdateRetorno(retorno);

            // Case one traced: 2 x 1200 / 100 = 24, replacing the 10 sent, then written as 24.00
            // in the SET list.
            Assert.Equal(comissaoEsperada, retorno.ValorComissao);
            Assert.StartsWith("UPDATE VEI_RETORNO SET ", sql);
            Assert.Contains(trechoComissao, sql);
            Assert.Contains(trechoPercentual, sql);
            // Only the ending is compared after compacting, so the SET columns before SITUACAO may
            // vary in order and layout.
            Assert.EndsWith(" SITUACAO = 'A' WHERE EMPRESA = 1 AND REVENDA = 2 AND PROPOSTA = 345 AND NEGOCIACAO = 1 AND SEQUENCIA = 3", Compacto(sql));
        }

        [Fact]
        public void Optional_columns_of_the_update_appear_only_when_filled()
        {
            // SerieNotaFiscal of spaces and an empty Observacao both count as absent, and
            // ValorAdiantamento, never set, is left out too.
            var sql = new PropostaModulo().MontaSqlUpdateRetorno(new DetalhesRetornoFIModel
            {
                Empresa = 1, Revenda = 2, Proposta = 345, Negociacao = 1, Sequencia = 3,
                Cliente = 9876, TipoRetorno = "B", ValorReferencia = 1500.5, Situacao = "A",
                SerieNotaFiscal = "  ", Observacao = ""
            });

            Assert.Contains(" CLIENTE = 9876, ", sql);
            Assert.Contains(" TIPO_RETORNO = 'B', ", sql);
            // Values are written with a point and two decimals: 1500.5 becomes 1500.50.
            Assert.Contains(" VAL_REFERENCIA = 1500.50, ", sql);
            Assert.DoesNotContain("SERIE_NOTA_FISCAL", sql);
            Assert.DoesNotContain("OBSERVACAO", sql);
            Assert.DoesNotContain("VAL_ADIANTAMENTO", sql);
        }

        [Fact]
        public void Account_list_filters_by_return_and_entry_type_unless_blank_or_star()
        {
            var modulo = new PropostaModulo();

            // Bonus appears twice in the SELECT, as the Bonus column and inside COALESCE, both as
            // 1234.50.
            var filtrado = Compacto(modulo.MontaSqlContaReferencia(new FiltroContaFIModel { Empresa = 3, TipoRetorno = "B", TipoLancamento = "C", Bonus = 1234.5 }));
            Assert.Contains(" 1234.50 Bonus,", filtrado);
            Assert.Contains("COALESCE (1234.50, 0)", filtrado);
            // Each filter keeps a catch-all: return type B also matches rows with a null type, and
            // entry type C also matches rows marked '*'.
            Assert.EndsWith("WHERE EMPRESA = 3 AND (TIPO_RETORNO = 'B' OR TIPO_RETORNO IS NULL) AND (TIPO_LCTO = 'C' OR TIPO_LCTO = '*') ORDER BY DES_CONTA", filtrado);

            // A TipoRetorno of spaces counts as blank and TipoLancamento "*" as any, so both
            // filters disappear and only the company remains.
            var todos = Compacto(modulo.MontaSqlContaReferencia(new FiltroContaFIModel { Empresa = 3, TipoRetorno = "  ", TipoLancamento = "*", Bonus = 0 }));
            Assert.EndsWith("WHERE EMPRESA = 3 ORDER BY DES_CONTA", todos);
        }
    }
}
