/*
 * Declares one read of a workshop request by company, branch, contact and request number,
 * optionally inside a transaction.
 */
using System.Data;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Interfaces.Oficina
{
    public interface IOfiSolicitacaoModulo
    {
        OfiSolicitacaoResultModel ObterOfiSolicitacao(int empresa, int revenda, long contato, int nroSolicitacao, IDbTransaction dbTransaction = null);
    }
}
