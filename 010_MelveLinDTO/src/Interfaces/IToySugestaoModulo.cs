/*
 * Finds a suggestion number by order string and updates its status for that order.
 */
using System.Data;

namespace MelveLin.DTO.Interfaces
{
    public interface IToySugestaoModulo
    {
        int ObterToySugestaoPedido(int empresa, int revenda, string pedido);
        void AtualizaStatus(int empresa, int revenda, int sugestao, string pedido, IDbTransaction transaction = null);
    }
}
