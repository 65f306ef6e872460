/*
 * Unlike the other Excel requests, CorpoRelatorio here holds one FollowUpResult, not a list.
 */
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class FollowUpExcelRequest : FollowUpRequest
    {
        public FollowUpResult CorpoRelatorio { get; set; }
    }
}
