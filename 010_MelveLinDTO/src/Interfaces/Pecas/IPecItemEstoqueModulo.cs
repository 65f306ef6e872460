/*
 * Declares stock-item lookups for parts. These convert between the internal integer item code and
 * its public string code, and read descriptions, full records and categories. A further call lists
 * the parts for a service order.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.CNPComponentes;
using System.Data.Common;

namespace MelveLin.DTO.Interfaces.Pecas
{
    public interface IPecItemEstoqueModulo
    {
        /// <summary>
        /// Integer code to public string code. RetornaItemEstoque goes the other way.
        /// </summary>
        string ObterItemEstoquePub(
            int empresa,
            int itemEstoque,
            DbTransaction transaction = null);

        string ObterDescricaoItem(
            int empresa,
            int itemEstoque,
            DbTransaction dbTransaction = null);

        /// <summary>
        /// Full record looked up by the public string code. The overload below takes the integer
        /// code instead.
        /// </summary>
        PecItemEstoqueCompletoModel GetPecItemEstoque(
            int empresa,
            string ItemEstoquePub,
            System.Data.IDbTransaction transaction = null
        );

        /// <summary>
        /// Overload of the previous lookup, keyed by the integer item code instead of the public
        /// string code.
        /// </summary>
        PecItemEstoqueCompletoModel GetPecItemEstoque(
            int empresa,
            int ItemEstoque,
            System.Data.IDbTransaction transaction = null
        );

        int GetCategoriaPecItemEstoqueByEmpresaItemEstoque(
            int codigoEmpresa,
            int codigoItemEstoque,
            DbTransaction dbTransaction = null);

        /// <summary>
        /// Returns int?, so the string code may resolve to no internal item code.
        /// </summary>
        int? RetornaItemEstoque(
            int empresa,
            string itemEstoque,
            System.Data.IDbTransaction transaction = null);

        SelRegistro ObterPecasItemPorNroOs(PecItemEstoquePorOsFiltroModel filtro);

    }
}
