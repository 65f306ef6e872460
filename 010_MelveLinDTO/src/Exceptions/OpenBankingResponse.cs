/*
 * Wraps an OpenBankingProxyPayloadResponse in a property named in lower case, payload.
 */
using MelveLin.DTO.Models.Financeiro.OpenBanking;

namespace MelveLin.DTO.Exceptions
{
    public class OpenBankingResponse
    {
        public OpenBankingProxyPayloadResponse payload { get; set; }
    }
}
