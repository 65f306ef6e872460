/*
 * Declares branch-level stock item reads: the item-per-branch record, by base identifier or by
 * company, branch and item, and two quantity figures returned as doubles.
 */
using System.Data;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.DTO.Interfaces.Pecas
{
    public interface IPecItemRevendaModulo
    {
        PecItemRevendaModel ObterRegistroPecItemRevenda(PecItemRevendaBaseModel identificadorRegistro
            , IDbTransaction transaction = null);
        /// <summary>
        /// Same record as the overload above, keyed by the individual codes rather than a base
        /// model.
        /// </summary>
        PecItemRevendaModel ObterRegistroPecItemRevenda(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null);
        double SelecionaQtdComprometida(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null);

        double SelecionaItemRevendaQuantidades(int empresa, int revenda, int itemEstoque,
            IDbTransaction transaction = null);
    }
}
