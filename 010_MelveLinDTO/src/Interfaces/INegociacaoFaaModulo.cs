/*
 * Freezes a proposal's values for a chassi, optionally within a transaction.
 */
using System.Data;

namespace MelveLin.DTO.Interfaces
{
    public interface INegociacaoFaaModulo
    {
        void CongelaValoresDaProposta(string chassi, int empresa, int revenda, int proposta, IDbTransaction transaction = null);
    }
}
