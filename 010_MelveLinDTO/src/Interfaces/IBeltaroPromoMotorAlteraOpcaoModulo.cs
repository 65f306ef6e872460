/*
 * Changes the selected BeltaroPromo option from one request, optionally inside a caller's
 * transaction.
 */
using System.Data;
using MelveLin.DTO.Requests.BeltaroPromo.Motor;

namespace MelveLin.DTO.Interfaces
{
    public interface IBeltaroPromoMotorAlteraOpcaoModulo
    {
        void AlteraOpcaoBeltaroPromo(BeltaroPromoMotorAlteraOpcaoModel request, IDbTransaction transaction = null);
    }
}
