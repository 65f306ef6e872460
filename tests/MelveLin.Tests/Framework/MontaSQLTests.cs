/*
 * Tests the SQL builders in CNPUtils. An Insert object writes literals in each engine's form.
 * MontaSQLInsert and MontaSQLUpdate read a model's Column attributes and write :Property
 * parameters. The local Pagamento model has an unmapped property and a list property to show which
 * properties are left out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.CNPComponentes;
using Xunit;

namespace MelveLin.Tests.Framework
{
    public class MontaSQLTests
    {
        private class Pagamento
        {
            [Column("EMPRESA")] public int Empresa { get; set; }
            [Column("NUMERO_PAGAMENTO")] public int? NumeroPagamento { get; set; }
            [Column("OBSERVACAO")] public string Observacao { get; set; }
            [NotMapped] public string Descricao { get; set; }
            public List<int> Itens { get; set; }
        }

        [Theory]
        [InlineData("ORACLE", "insert into FIN_TITULO (EMPRESA, HISTORICO, VAL_TITULO, DTA_EMISSAO, OBS) values (1, 'D''Ávila', 10.5, TO_DATE('02/01/2024 13:45:00', 'DD/MM/YYYY HH24:MI:SS'), null)")]
        [InlineData("SQLSERVER", "insert into FIN_TITULO (EMPRESA, HISTORICO, VAL_TITULO, DTA_EMISSAO, OBS) values (1, 'D''Ávila', 10.5, CONVERT(DATETIME, '2024-01-02 13:45:00', 120), null)")]
        public void Insert_builder_writes_literals_of_the_database(string banco, string esperado)
        {
            var insert = new Insert("FIN_TITULO", banco);
            insert.AddCampo("EMPRESA", 1);
            insert.AddCampo("HISTORICO", "D'Ávila");
            insert.AddCampo("VAL_TITULO", 10.5m);
            insert.AddCampo("DTA_EMISSAO", new DateTime(2024, 1, 2, 13, 45, 0));
            insert.AddCampo("OBS", null);

            // The quote in the text is doubled, the decimal 10.5 keeps a dot, the date uses the
            // engine's date-time literal, and null writes null.
            Assert.Equal(esperado, CNPUtils.MontaSQLInsert(insert));
        }

        [Theory]
        [InlineData(null, "update VEI_PAGAMENTO set EMPRESA = :Empresa, OBSERVACAO = :Observacao")]
        [InlineData(3, "update VEI_PAGAMENTO set EMPRESA = :Empresa, NUMERO_PAGAMENTO = :NumeroPagamento, OBSERVACAO = :Observacao")]
        public void Parametrized_model_statements_use_the_columns_and_property_parameters(int? numero, string updateEsperado)
        {
            var model = new Pagamento { Empresa = 1, NumeroPagamento = numero, Observacao = "x", Descricao = "fora", Itens = new List<int>() };

            Assert.Equal("insert into VEI_PAGAMENTO (EMPRESA, NUMERO_PAGAMENTO, OBSERVACAO) values (:Empresa, :NumeroPagamento, :Observacao)",
                CNPUtils.MontaSQLInsert(model, "VEI_PAGAMENTO", true));
            // The insert lists every mapped column even when NumeroPagamento is null, but the
            // update drops the null property. Descricao, marked NotMapped, and the list Itens
            // appear in neither statement.
            Assert.Equal(updateEsperado, CNPUtils.MontaSQLUpdate(model, "VEI_PAGAMENTO", true));
        }
    }
}
