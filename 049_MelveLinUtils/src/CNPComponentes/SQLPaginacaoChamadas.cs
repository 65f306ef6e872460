using MelveLin.Utils.Model;
using System.Data;

namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// SQLPaginationExecute in the form the attendance search writes it (isTopWhere:,
    /// keyColumnSemAlias:), the named twin of its positional call (request, sql, true, "OA.CONTATO").
    /// </summary>
    public static class SQLPaginacaoChamadas
    {
        /// <param name="isTopWhere">the filters sit in the query's top-level WHERE and take their
        /// parameters from the request's DadosAdicionais</param>
        /// <param name="keyColumnSemAlias">the key column the pages are ordered by when the request
        /// names no order</param>
        public static SQLPaginacaoResultado<R> SQLPaginationExecute<T, K, R>(this SQLPaginacao paginacao, SQLPaginacaoRequest<T, K> request, string commandText,
            bool isTopWhere, string keyColumnSemAlias, IDbTransaction transaction = null)
            where T : class
            where R : class
        {
            return paginacao.SQLPaginationExecute<T, K, R>(request, commandText, isTopWhere, keyColumnSemAlias, true, transaction);
        }
    }
}
