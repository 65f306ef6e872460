/*
 * Sets the ABC and XYZ classification columns of one item row in PEC_ITEM_REVENDA. The row is
 * keyed by empresa, revenda and item, and the single parameterized UPDATE runs on the caller's
 * optional transaction.
 */
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemRevendaModulo
    {
        /// <summary>
        /// Writes the ABC class and XYZ subclass (PEC_ITEM_REVENDA.CLASS_ABC, CLASS_XYZ) of the item in the branch.
        /// </summary>
        public int PutPecItemRevenda(int empresa, int revenda, int itemEstoque, string classAbc, string classXyz, IDbTransaction transaction = null)
        {
            const string sql = @"UPDATE PEC_ITEM_REVENDA
                                    SET CLASS_ABC = :ClassAbc,
                                        CLASS_XYZ = :ClassXyz
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND ITEM_ESTOQUE = :ItemEstoque";

            // The caller gets Execute's result unchanged. When no row matches the key, the UPDATE
            // touches nothing and no error is raised here.
            return DbContext.Execute(sql, new
            {
                ClassAbc = classAbc,
                ClassXyz = classXyz,
                Empresa = empresa,
                Revenda = revenda,
                ItemEstoque = itemEstoque
            }, transaction);
        }
    }
}
