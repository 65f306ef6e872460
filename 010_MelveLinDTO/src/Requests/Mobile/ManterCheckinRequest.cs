using MelveLin.DTO.Models.Mobile;

namespace MelveLin.DTO.Requests.Mobile
{
    /// <summary>
    /// Check-in save request of the app: the same fields as ManterCheckinRequestModel.
    /// </summary>
    public class ManterCheckinRequest : ManterCheckinRequestModel
    {
    }
}
