/*
 * Declares one removal of a service-order item. The request and entry numbers are nullable, and a
 * DbTransaction is optional.
 */
using System.Data.Common;

namespace MelveLin.DTO.Interfaces.Oficina
{
    public interface IOrdemServicoModulo
    {
        void ExclusaoItemOs(int empresa, int revenda, long contato, int? nroSolicitacao, int? nroLancamento, DbTransaction transaction = null);
    }
}
