/*
 * Declares one asynchronous check by company and branch, TemMovimentoNfeAsync, whose task yields
 * an int.
 */
using System.Threading.Tasks;

using DbTransaction = System.Data.Common.DbTransaction;

namespace MelveLin.DTO.Interfaces.Faturamento
{
    public interface IFatMovimentoCapaModulo
    {
        Task<int> TemMovimentoNfeAsync(int empresa, int revenda);
    }
}
