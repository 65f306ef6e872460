/*
 * Tests SQLPaginacao. Filter properties marked SQLPaginacaoFiltro become parameterised conditions,
 * and a requested sort column is accepted only from those properties. Helpers build the count
 * query and each engine's page query, and find a keyword at the query's top level. Monta gives
 * each call a fresh DynamicParameters to read back.
 */
using Dapper;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Xunit;

namespace MelveLin.Tests.Framework
{
    public class SQLPaginacaoTests
    {
        public class FiltroTeste
        {
            [SQLPaginacaoFiltro("T.CODIGO")]
            public int? Codigo { get; set; }

            [SQLPaginacaoFiltro("T.DESCRICAO")]
            public string Descricao { get; set; }

            [SQLPaginacaoFiltro("T.EMPRESA")]
            public int Empresa { get; set; }
        }

        private const string Consulta = "SELECT T.CODIGO Codigo, T.DESCRICAO Descricao FROM TAB T WHERE T.EMPRESA = :Empresa ORDER BY T.CODIGO";

        private static string Monta(SQLPaginacaoRequest<FiltroTeste, SQLPaginacaoDadosAdicionaisVazio> request, string campoOrdenacao, out string ordem, out DynamicParameters parametros)
        {
            parametros = new DynamicParameters();
            return SQLPaginacao.MontaConsulta(request, Consulta, true, parametros, campoOrdenacao, out ordem);
        }

        [Fact]
        public void Filled_filter_properties_become_parameter_conditions_in_the_query_where()
        {
            var request = new SQLPaginacaoRequest<FiltroTeste, SQLPaginacaoDadosAdicionaisVazio>
            {
                Filtro = new FiltroTeste { Codigo = 5, Descricao = "abc", Empresa = 0 }
            };

            var sql = Monta(request, null, out var ordem, out var parametros);

            // Codigo 5 becomes an equality test and Descricao an upper-cased LIKE, joined with AND
            // to the query's own WHERE. Empresa 0 is left out. The parameters are numbered in
            // property order.
            Assert.Equal("SELECT T.CODIGO Codigo, T.DESCRICAO Descricao FROM TAB T WHERE T.EMPRESA = :Empresa AND T.CODIGO = :pPagFiltro0 AND UPPER(T.DESCRICAO) LIKE :pPagFiltro1", sql);
            // With no sort requested, the query's own ORDER BY is removed from the SQL and
            // returned here.
            Assert.Equal("T.CODIGO", ordem);
            Assert.Equal(5, parametros.Get<int>("pPagFiltro0"));
            Assert.Equal("%ABC%", parametros.Get<string>("pPagFiltro1"));
        }

        [Theory]
        [InlineData("Descricao", "desc", "T.DESCRICAO DESC")]
        [InlineData("Codigo", "asc", "T.CODIGO ASC")]
        [InlineData("NOME; DROP TABLE X", "asc", "T.NOME")]
        public void Order_comes_from_the_filter_columns_only_else_the_given_field(string coluna, string direcao, string esperado)
        {
            var request = new SQLPaginacaoRequest<FiltroTeste, SQLPaginacaoDadosAdicionaisVazio>
            {
                Ordenar = new SQLPaginacaoRequestOrdenar { Coluna = coluna, Ordem = direcao }
            };

            // A column that names a filter property maps to its SQL column, with the direction
            // upper-cased. Any other name falls back to the given field, T.NOME, with no
            // direction.
            Monta(request, "T.NOME", out var ordem, out _);

            Assert.Equal(esperado, ordem);
        }

        [Fact]
        public void FiltrarTodos_searches_every_filter_column_as_text()
        {
            var request = new SQLPaginacaoRequest<FiltroTeste, SQLPaginacaoDadosAdicionaisVazio> { FiltrarTodos = "x" };

            var sql = Monta(request, null, out _, out var parametros);

            // Every filter column, whatever its type, goes through TO_CHAR and UPPER, and all
            // share the single pPagFiltroTodos parameter.
            Assert.EndsWith("AND (UPPER(TO_CHAR(T.CODIGO)) LIKE :pPagFiltroTodos OR UPPER(TO_CHAR(T.DESCRICAO)) LIKE :pPagFiltroTodos OR UPPER(TO_CHAR(T.EMPRESA)) LIKE :pPagFiltroTodos)", sql);
            Assert.Equal("%X%", parametros.Get<string>("pPagFiltroTodos"));
        }

        [Theory]
        [InlineData("SELECT A, (SELECT MAX(B) FROM Y) C FROM X WHERE A = 1", true, "SELECT COUNT(*) FROM X WHERE A = 1")]
        [InlineData("SELECT A, COUNT(*) FROM X GROUP BY A", true, "SELECT COUNT(*) FROM (SELECT A, COUNT(*) FROM X GROUP BY A) PAG_CONTAGEM_")]
        [InlineData("SELECT A FROM X", false, "SELECT COUNT(*) FROM (SELECT A FROM X) PAG_CONTAGEM_")]
        public void Count_uses_the_query_from_or_wraps_it(string consulta, bool countEmQuery, string esperado)
        {
            // With countEmQuery set, a plain query keeps its FROM onward under COUNT(*), dropping
            // select-list subqueries. A GROUP BY query, or countEmQuery false, is wrapped whole as
            // PAG_CONTAGEM_.
            Assert.Equal(esperado, SQLPaginacao.MontaContagem(consulta, countEmQuery));
        }

        [Theory]
        [InlineData(true, "A", "SELECT * FROM (SELECT PAG_.*, ROWNUM PAG_LINHA_ FROM (SELECT A FROM X ORDER BY A) PAG_ WHERE ROWNUM <= :PagFim_) WHERE PAG_LINHA_ > :PagInicio_")]
        [InlineData(false, "A", "SELECT A FROM X ORDER BY A OFFSET :PagInicio_ ROWS FETCH NEXT :PagQtde_ ROWS ONLY")]
        [InlineData(false, null, "SELECT A FROM X ORDER BY (SELECT NULL) OFFSET :PagInicio_ ROWS FETCH NEXT :PagQtde_ ROWS ONLY")]
        public void Page_query_follows_the_database(bool oracle, string ordem, string esperado)
        {
            // Oracle nests ROWNUM against :PagFim_ and :PagInicio_. SQL Server uses OFFSET and
            // FETCH, and with no order it sorts by (SELECT NULL), since OFFSET needs an ORDER BY.
            Assert.Equal(esperado, SQLPaginacao.MontaPagina("SELECT A FROM X", ordem, oracle));
        }

        [Theory]
        [InlineData("SELECT A FROM X WHERE B = 'WHERE' AND C IN (SELECT D FROM Y WHERE E = 1)", "WHERE", 16)]
        [InlineData("SELECT A FROM X -- WHERE\n", "WHERE", -1)]
        [InlineData("SELECT A FROM X ORDER  BY A", "ORDER BY", 16)]
        [InlineData("SELECT WHERE_X FROM X", "WHERE", -1)]
        public void Top_level_keyword_skips_subqueries_strings_and_comments(string sql, string palavra, int esperado)
        {
            // Positions are 0-based, so the outer WHERE is at 16. A keyword only inside a --
            // comment or within WHERE_X gives -1, and ORDER BY still matches across a double
            // space.
            Assert.Equal(esperado, SQLPaginacao.PosicaoNivelSuperior(sql, palavra));
        }
    }
}
