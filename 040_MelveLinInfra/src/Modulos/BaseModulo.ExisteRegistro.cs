using System.Data;

namespace MelveLin.Infra.Modulos
{
    public partial class BaseModulo
    {
        /// <summary>
        /// Whether the table has a row matching the condition, for callers whose condition already
        /// holds its values (no parameters).
        /// </summary>
        protected bool ExisteRegistro(string tabela, string condicao, IDbTransaction transaction = null)
        {
            return ExisteRegistro(tabela, condicao, null, transaction);
        }
    }
}
