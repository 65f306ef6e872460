/*
 * Declares workshop payment-method access: listing a contact's payment records, and creating a
 * record, which returns a string. Both accept an optional transaction.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Interfaces.Oficina
{
    public interface IOfiFormaPagamentoModulo
    {
        List<OfiFormaPagamentoModel> GetOfiFormaPagamentoContato(int empresa, int revenda, long contato, IDbTransaction transaction = null);

        string CriaRegistroOfiFormaPagamento(OfiFormaPagamentoModel registro, IDbTransaction dbTransaction = null);
    }
}
