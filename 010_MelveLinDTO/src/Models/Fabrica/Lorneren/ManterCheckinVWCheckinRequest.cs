using MelveLin.DTO.Models.Mobile;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    /// <summary>
    /// The check-in body of a VW check-in request: the same fields as the mobile check-in
    /// (CheckinRequestModel).
    /// </summary>
    public class ManterCheckinVWCheckinRequest : CheckinRequestModel
    {
    }
}
