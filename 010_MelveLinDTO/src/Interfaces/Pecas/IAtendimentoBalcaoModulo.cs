/*
 * Declares counter-sale checks. These return the cross-referenced CST codes for a contact,
 * validate a CFOP for transfer entries with an int result, and return presence and final-consumer
 * indicators as a string array.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Interfaces.Pecas
{
    public interface IAtendimentoBalcaoModulo
    {
        List<int> BuscaCSTReferenciaCruzada(int empresa, int revenda, long contato);

        /// <summary>
        /// The client, taxation code, new/used flag and transaction type together drive the
        /// validation. The new/used flag and the transaction type are passed as strings.
        /// </summary>
        int ValidaCFOPEntradaTransf(int cliente,
                                    int codigoTributacao,
                                    int empresa,
                                    int revenda,
                                    string novoUsado,
                                    string tipoTransacao);

        string[] RetornaIndPresEConsFinal(int empresa, int revenda, long contato, string ufRevenda);
    }
}
