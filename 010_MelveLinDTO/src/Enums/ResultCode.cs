/*
 * Numbers four claim results from 1 to 4, so 0 matches no member; each label pairs Portuguese text
 * with the English status in parentheses.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Enums
{
    public enum ResultCode
    {
        [Description("RR com erros nos dados (Claim Error in Data)")]
        ErroDados = 1,

        [Description("RR rejeitada (Claim Rejected)")]
        RrRejeitada = 2,

        [Description("RR aguardando aprovação manual (Claim Waiting for Manual Assessment)")]
        RrPendenteAprovacaoManual = 3,

        [Description("RR aceita (Claim Accepted)")]
        RrAceita = 4,
    }
}
