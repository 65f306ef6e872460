/*
 * Tests string extensions for Oracle-style SQL. CompatBanco rewrites it for SQL Server and returns
 * it unchanged for Oracle in any letter case. ReplaceFirstInfra swaps only the first match.
 * MontaSQLParametrosDinamicos turns a list of key objects into OR-ed groups of named parameters.
 */
using System.Collections.Generic;
using MelveLin.Infra.Utils;
using Xunit;

namespace MelveLin.Tests.Framework
{
    public class CNPUtilsInfraTests
    {
        [Theory]
        [InlineData("SELECT NOME || ' ' || SOBRENOME FROM GER_USUARIO", "+")]
        [InlineData("SELECT CURRENT_DATE FROM GER_USUARIO", "CURRENT_TIMESTAMP")]
        [InlineData("SELECT SUBSTR(NOME, 1, 3) FROM GER_USUARIO", "SUBSTRING(")]
        public void CompatBanco_translates_oracle_sql_to_sql_server(string oracle, string esperado)
        {
            var sqlServer = oracle.CompatBanco("SQLSERVER");

            Assert.Contains(esperado, sqlServer);
            Assert.DoesNotContain("||", sqlServer);
        }

        [Theory]
        [InlineData("ORACLE")]
        [InlineData("oracle")]
        public void CompatBanco_leaves_sql_as_is_for_oracle(string banco)
        {
            const string sql = "SELECT NOME || SOBRENOME FROM GER_USUARIO WHERE DTA > CURRENT_DATE";

            Assert.Equal(sql, sql.CompatBanco(banco));
        }

        [Theory]
        [InlineData("A = :Id and B = :Id", ":Id", "@Id", "A = @Id and B = :Id")]
        [InlineData("SEM MARCADOR", ":Id", "@Id", "SEM MARCADOR")]
        [InlineData("", ":Id", "@Id", "")]
        public void ReplaceFirstInfra_replaces_only_the_first_occurrence(string texto, string procurado, string novo, string esperado)
        {
            Assert.Equal(esperado, texto.ReplaceFirstInfra(procurado, novo));
        }

        /// <summary>
        /// Key object whose property names become the parameter names.
        /// </summary>
        private class Chave
        {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
        }

        [Fact]
        public void MontaSQLParametrosDinamicos_builds_or_groups_of_parameterised_conditions()
        {
            var valores = new List<Chave> { new Chave { Empresa = 1, Revenda = 2 }, new Chave { Empresa = 3, Revenda = 4 } };

            var resultado = CNPUtilsInfra.MontaSQLParametrosDinamicos(valores, new List<string> { "EMPRESA", "REVENDA" });

            // Each list item becomes one parenthesised group, numbered from 1 in list order. Each
            // column is paired with the parameter named after the matching property plus that
            // number, so REVENDA in the second item gets :Revenda2.
            Assert.Equal("(EMPRESA = :Empresa1 and REVENDA = :Revenda1) or (EMPRESA = :Empresa2 and REVENDA = :Revenda2)", resultado.Sql);
            Assert.Contains("Revenda2", resultado.Valores.ParameterNames);
        }
    }
}
