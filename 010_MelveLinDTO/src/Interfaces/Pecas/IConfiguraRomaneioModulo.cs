/*
 * Declares packing-list setup: choosing a printer for a stock item given the user's optional
 * default printer, and reading a contact's packing-list print order.
 */
using System.Data;

namespace MelveLin.DTO.Interfaces.Pecas
{
    public interface IConfiguraRomaneioModulo
    {
        /// <summary>
        /// The user's default printer is int?, so callers without one pass null and rely on the
        /// calculation.
        /// </summary>
        int CalculaImpressora(int empresa, int revenda, int? impressoraPadraoUsuario, int codigoItemEstoque,
            IDbTransaction dbTransaction = null);

        int BuscaOrdemImpressaoRomaneioDoContato(int empresa,int revenda,long contato,IDbTransaction dbTransaction = null);
    }
}
