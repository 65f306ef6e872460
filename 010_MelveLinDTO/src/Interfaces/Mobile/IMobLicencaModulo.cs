/*
 * Declares license queries: whether a record exists, and its identification string. Both may run
 * inside a transaction.
 */
using System.Data;

namespace MelveLin.DTO.Interfaces.Mobile
{
    public interface IMobLicencaModulo
    {
        bool ExisteRegistro(IDbTransaction transaction = null);

        string ObterIdentificacao(IDbTransaction transaction = null);
    }
}
