/*
 * Reads options, validates, and updates status for BeltaroPromo on a contact, each call optionally
 * within a transaction.
 */
using System.Data;
using MelveLin.DTO.Models.BeltaroPromo.Motor;
using MelveLin.DTO.Requests.BeltaroPromo.Motor;

namespace MelveLin.DTO.Interfaces
{
    public interface IBeltaroPromoMotorModulo
    {
        /// <summary>
        /// throwException is false unless the caller passes it.
        /// </summary>
        BeltaroPromoItemPromocaoModel ObterOpcoes(BeltaroPromoBaseRequest request, bool throwException = false, IDbTransaction transaction = null);
        void ValidaBeltaroPromo(BeltaroPromoBaseRequest request, IDbTransaction transaction = null);
        void AtualizaStatusBeltaroPromo(int empresa, int revenda, long Contato, IDbTransaction transaction = null);
        /// <summary>
        /// The name OterOpcaoAtendimento is spelled as it stands; the method returns the service
        /// option as an int.
        /// </summary>
        int OterOpcaoAtendimento(int empresa, int revenda, long contato, IDbTransaction transaction = null);
    }
}
