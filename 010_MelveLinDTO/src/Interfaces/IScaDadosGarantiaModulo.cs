/*
 * Tells whether a service order number has an RR.
 */
using System.Data.Common;

namespace MelveLin.DTO.Interfaces
{
    public interface IScaDadosGarantiaModulo
    {
        bool PossuiRR(int empresa, int revenda, int nroOs, DbTransaction transaction = null);
    }
}
