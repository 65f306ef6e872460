namespace MelveLin.DTO.Requests.Mobile
{
    public class ManterCheckinRequest
    {
    }
}
