/*
 * Declares one update of the additional-fee total for a contact. The contact is keyed by company,
 * branch, contact number and a service-order type character, and a DbTransaction may be passed.
 */
using System.Data.Common;

namespace MelveLin.DTO.Interfaces.Faturamento
{
    public interface IFatDadoAdicionalModulo
    {
        void AtualizarTotalTaxaAdicional(int empresa,
            int revenda,
            long contato,
            char tipoServicoOs,
            DbTransaction dbTransaction = null);
    }
}
