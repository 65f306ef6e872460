using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using Dapper;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Model;

namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// Runs a module's query one page at a time: adds the conditions of the request's filter (the
    /// properties marked with SQLPaginacaoFiltro, or the FiltrarTodos text over all of them) to the
    /// query's own WHERE, counts the rows, and reads the requested page in the database's own form
    /// (ROWNUM on Oracle, OFFSET/FETCH on SQL Server). Every value goes as a parameter.
    /// Pagina 0 means page 1 and ItensPorPagina 0 means everything on one page, as in ListaPaginacao.
    /// </summary>
    public class SQLPaginacao : BaseModulo
    {
        private const string PrefixoParametro = "pPagFiltro";

        public SQLPaginacao()
        {
        }

        public SQLPaginacao(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <param name="request">filter, page, order and the additional data of the query</param>
        /// <param name="commandText">the query; its parameters (":Name") come from DadosAdicionais</param>
        /// <param name="temParametrosCommandText">whether DadosAdicionais holds the query's parameters</param>
        /// <param name="campoOrdenacao">the order when the request names none</param>
        /// <param name="pCountEmQuery">count with the query's own FROM (SELECT COUNT(*) FROM ...);
        /// false counts over the whole query as a subquery (needed for GROUP BY/DISTINCT queries)</param>
        /// <param name="transaction">the module's transaction, if any</param>
        /// <param name="DbContextReadOnly">read through a context of its own, outside the module's</param>
        public SQLPaginacaoResultado<R> SQLPaginationExecute<T, K, R>(SQLPaginacaoRequest<T, K> request, string commandText, bool temParametrosCommandText = false, string campoOrdenacao = null, bool pCountEmQuery = true, IDbTransaction transaction = null, bool DbContextReadOnly = false)
            where T : class
            where R : class
        {
            if (DbContextReadOnly)
            {
                using (var contexto = new MelveLinDbContextBuilder().Build())
                    return Executa<T, K, R>(contexto, request, commandText, temParametrosCommandText, campoOrdenacao, pCountEmQuery, null);
            }

            return Executa<T, K, R>(DbContext, request, commandText, temParametrosCommandText, campoOrdenacao, pCountEmQuery, transaction);
        }

        private static SQLPaginacaoResultado<R> Executa<T, K, R>(IMelveLinDbContext contexto, SQLPaginacaoRequest<T, K> request, string commandText, bool temParametrosCommandText, string campoOrdenacao, bool pCountEmQuery, IDbTransaction transaction)
            where T : class
            where R : class
        {
            var oracle = contexto.IsOracle();
            var parametros = new DynamicParameters();
            if (temParametrosCommandText && request.DadosAdicionais != null)
                parametros.AddDynamicParams(request.DadosAdicionais);

            var consulta = MontaConsulta(request, commandText, oracle, parametros, campoOrdenacao, out var ordem);

            var total = Convert.ToInt32(contexto.ExecuteScalar<object>(MontaContagem(consulta, pCountEmQuery), parametros, transaction) ?? 0);

            var pagina = request.Pagina <= 0 ? 1 : request.Pagina;
            var itensPorPagina = request.ItensPorPagina <= 0 ? Math.Max(total, 1) : request.ItensPorPagina;
            var totalPaginas = (int)Math.Ceiling(total / (decimal)itensPorPagina);

            parametros.Add("PagInicio_", (pagina - 1) * itensPorPagina);
            parametros.Add("PagFim_", pagina * itensPorPagina);
            parametros.Add("PagQtde_", itensPorPagina);

            var registros = total == 0
                ? new List<R>()
                : contexto.ObterLista<R>(MontaPagina(consulta, ordem, oracle), parametros, transaction);

            return new SQLPaginacaoResultado<R>
            {
                Registros = registros,
                TotalRegistros = total,
                TotalPaginas = totalPaginas,
                TotalRegistrosPaginaAtual = registros.Count,
                PrimeiraPagina = 1,
                PaginaAtual = pagina,
                BrirazoPagina = pagina >= totalPaginas ? pagina : pagina + 1,
                PaginaAnterior = pagina == 1 ? pagina : pagina - 1
            };
        }

        /// <summary>
        /// The query with the filter's conditions added to its top-level WHERE (before its GROUP BY
        /// or ORDER BY), without its ORDER BY; ordem gets the order to page by.
        /// </summary>
        public static string MontaConsulta<T, K>(SQLPaginacaoRequest<T, K> request, string commandText, bool oracle, DynamicParameters parametros, string campoOrdenacao, out string ordem)
            where T : class
        {
            var consulta = commandText.TrimEnd().TrimEnd(';');

            string ordemPropria = null;
            var posOrderBy = PosicaoNivelSuperior(consulta, "ORDER BY");
            if (posOrderBy >= 0)
            {
                ordemPropria = consulta.Substring(posOrderBy + "ORDER BY".Length).Trim();
                consulta = consulta.Substring(0, posOrderBy).TrimEnd();
            }

            var colunas = ColunasFiltro(typeof(T));
            var condicoes = MontaCondicoes(request, colunas, oracle, parametros);
            if (condicoes.Count > 0)
            {
                var posFim = PosicaoNivelSuperior(consulta, "GROUP BY");
                if (posFim < 0)
                    posFim = consulta.Length;

                var inicio = consulta.Substring(0, posFim).TrimEnd();
                var fim = consulta.Substring(posFim);
                var ligacao = PosicaoNivelSuperior(inicio, "WHERE") >= 0 ? " AND " : " WHERE ";
                consulta = inicio + ligacao + string.Join(" AND ", condicoes) + (fim.Length > 0 ? " " + fim : "");
            }

            ordem = OrdemPedida(request, colunas) ?? (string.IsNullOrWhiteSpace(campoOrdenacao) ? ordemPropria : campoOrdenacao);
            return consulta;
        }

        /// <summary>
        /// The count of the query's rows: SELECT COUNT(*) with the query's own FROM when it can
        /// (no DISTINCT, GROUP BY or UNION at the top), else over the query as a subquery.
        /// </summary>
        public static string MontaContagem(string consulta, bool pCountEmQuery)
        {
            if (pCountEmQuery
                && PosicaoNivelSuperior(consulta, "GROUP BY") < 0
                && PosicaoNivelSuperior(consulta, "UNION") < 0
                && PosicaoNivelSuperior(consulta, "DISTINCT") < 0)
            {
                var posFrom = PosicaoNivelSuperior(consulta, "FROM", primeira: true);
                if (posFrom >= 0)
                    return "SELECT COUNT(*) " + consulta.Substring(posFrom);
            }

            return "SELECT COUNT(*) FROM (" + consulta + ") PAG_CONTAGEM_";
        }

        /// <summary>
        /// One page of the query: ROWNUM over the ordered query on Oracle, OFFSET/FETCH on SQL
        /// Server (which needs an ORDER BY, so one is made when the query has none).
        /// </summary>
        public static string MontaPagina(string consulta, string ordem, bool oracle)
        {
            var orderBy = string.IsNullOrWhiteSpace(ordem) ? "" : " ORDER BY " + ordem;

            if (oracle)
            {
                return "SELECT * FROM (SELECT PAG_.*, ROWNUM PAG_LINHA_ FROM (" + consulta + orderBy + ") PAG_ WHERE ROWNUM <= :PagFim_) WHERE PAG_LINHA_ > :PagInicio_";
            }

            return consulta + (orderBy == "" ? " ORDER BY (SELECT NULL)" : orderBy) + " OFFSET :PagInicio_ ROWS FETCH NEXT :PagQtde_ ROWS ONLY";
        }

        private static Dictionary<PropertyInfo, string> ColunasFiltro(Type tipo)
        {
            return tipo.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(p => new { Propriedade = p, Atributo = p.GetCustomAttributes<SQLPaginacaoFiltroAttribute>().FirstOrDefault() })
                .Where(x => x.Atributo != null && !string.IsNullOrWhiteSpace(x.Atributo.Coluna))
                .ToDictionary(x => x.Propriedade, x => x.Atributo.Coluna);
        }

        /// <summary>
        /// A FiltrarTodos text searches every filter column (any containing it); otherwise each
        /// filled filter property gives its condition: text contains (ignoring case), a date the
        /// whole day, other values equal. Unfilled values (null, empty text, 0 of a non-nullable
        /// number) filter nothing.
        /// </summary>
        private static List<string> MontaCondicoes<T, K>(SQLPaginacaoRequest<T, K> request, Dictionary<PropertyInfo, string> colunas, bool oracle, DynamicParameters parametros)
            where T : class
        {
            var condicoes = new List<string>();
            int n = 0;

            if (!string.IsNullOrWhiteSpace(request.FiltrarTodos))
            {
                if (colunas.Count > 0)
                {
                    var nome = PrefixoParametro + "Todos";
                    parametros.Add(nome, "%" + request.FiltrarTodos.Trim().ToUpper() + "%");
                    condicoes.Add("(" + string.Join(" OR ", colunas.Values.Select(c => "UPPER(" + ComoTexto(c, oracle) + ") LIKE :" + nome)) + ")");
                }
                return condicoes;
            }

            if (request.Filtro == null)
                return condicoes;

            foreach (var par in colunas)
            {
                var valor = par.Key.GetValue(request.Filtro);
                if (valor == null)
                    continue;

                var tipo = Nullable.GetUnderlyingType(par.Key.PropertyType) ?? par.Key.PropertyType;
                var nullable = !par.Key.PropertyType.IsValueType || Nullable.GetUnderlyingType(par.Key.PropertyType) != null;
                var nome = PrefixoParametro + n++;

                if (valor is string texto)
                {
                    if (string.IsNullOrWhiteSpace(texto))
                        continue;
                    parametros.Add(nome, "%" + texto.Trim().ToUpper() + "%");
                    condicoes.Add("UPPER(" + par.Value + ") LIKE :" + nome);
                }
                else if (valor is DateTime data)
                {
                    if (!nullable && data == default)
                        continue;
                    parametros.Add(nome, data.Date);
                    parametros.Add(nome + "F", data.Date.AddDays(1));
                    condicoes.Add("(" + par.Value + " >= :" + nome + " AND " + par.Value + " < :" + nome + "F)");
                }
                else
                {
                    if (!nullable && tipo.IsValueType && valor.Equals(Activator.CreateInstance(tipo)))
                        continue;
                    parametros.Add(nome, valor is char c ? c.ToString() : valor);
                    condicoes.Add(par.Value + " = :" + nome);
                }
            }

            return condicoes;
        }

        private static string ComoTexto(string coluna, bool oracle)
        {
            return oracle ? "TO_CHAR(" + coluna + ")" : "CAST(" + coluna + " AS VARCHAR(4000))";
        }

        /// <summary>
        /// The order the request asks for: its column is a property of the filter (or the column
        /// one names), its direction ASC or DESC. Anything else is not taken into the SQL.
        /// </summary>
        private static string OrdemPedida<T, K>(SQLPaginacaoRequest<T, K> request, Dictionary<PropertyInfo, string> colunas)
            where T : class
        {
            var coluna = request.Ordenar?.Coluna?.Trim();
            if (string.IsNullOrEmpty(coluna))
                return null;

            var campo = colunas.FirstOrDefault(p => string.Equals(p.Key.Name, coluna, StringComparison.OrdinalIgnoreCase)
                                                  || string.Equals(p.Value, coluna, StringComparison.OrdinalIgnoreCase)).Value;
            if (campo == null)
                return null;

            var direcao = string.Equals(request.Ordenar.Ordem?.Trim(), "DESC", StringComparison.OrdinalIgnoreCase) ? " DESC" : " ASC";
            return campo + direcao;
        }

        /// <summary>
        /// Where a keyword stands at the top level of the SQL (outside parentheses, quotes and
        /// comments), as a whole word: the last one, or the first when primeira is set; -1 if none.
        /// </summary>
        public static int PosicaoNivelSuperior(string sql, string palavra, bool primeira = false)
        {
            int nivel = 0, achado = -1;
            var partes = palavra.Split(' ');

            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    i = sql.IndexOf('\'', i + 1);
                    if (i < 0) break;
                    continue;
                }
                if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    i = sql.IndexOf('\n', i);
                    if (i < 0) break;
                    continue;
                }
                if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
                {
                    i = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    if (i < 0) break;
                    i++;
                    continue;
                }
                if (c == '(') { nivel++; continue; }
                if (c == ')') { nivel--; continue; }

                if (nivel == 0 && PalavraEm(sql, i, partes, out _))
                {
                    achado = i;
                    if (primeira)
                        return achado;
                }
            }

            return achado;
        }

        private static bool PalavraEm(string sql, int inicio, string[] partes, out int fim)
        {
            fim = inicio;
            if (inicio > 0 && (char.IsLetterOrDigit(sql[inicio - 1]) || sql[inicio - 1] == '_' || sql[inicio - 1] == '.'))
                return false;

            int pos = inicio;
            for (int p = 0; p < partes.Length; p++)
            {
                if (p > 0)
                {
                    int espacos = pos;
                    while (pos < sql.Length && char.IsWhiteSpace(sql[pos])) pos++;
                    if (pos == espacos) return false;
                }
                if (pos + partes[p].Length > sql.Length
                    || string.Compare(sql, pos, partes[p], 0, partes[p].Length, StringComparison.OrdinalIgnoreCase) != 0)
                    return false;
                pos += partes[p].Length;
            }

            if (pos < sql.Length && (char.IsLetterOrDigit(sql[pos]) || sql[pos] == '_'))
                return false;

            fim = pos;
            return true;
        }
    }
}
