using MelveLin.Utils.Model;

namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// Extension form of CNPUtils.GetSqlInClauseEmpresaRevenda, called on the "emp.rev,emp.rev" list itself.
    /// </summary>
    public static class EmpresaRevendaSqlExtensions
    {
        public static SqlEmpresaRevendaResult GetSqlInClauseEmpresaRevenda(this string lista, string campoEmpresa, string campoRevenda, object parametros = null)
            => CNPUtils.GetSqlInClauseEmpresaRevenda(lista, campoEmpresa, campoRevenda, parametros);
    }
}
