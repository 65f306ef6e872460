using System.Dynamic;

namespace MelveLin.Utils.Model
{
    /// <summary>
    /// An empresa/revenda filter built by CNPUtils.GetSqlInClauseEmpresaRevenda: the SQL condition
    /// (named parameters only) and the parameter object that carries their values.
    /// </summary>
    public class SqlEmpresaRevendaResult
    {
        public string Command { get; set; }
        public ExpandoObject Parameter { get; set; }
    }
}
