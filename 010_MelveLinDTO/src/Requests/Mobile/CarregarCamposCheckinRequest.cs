/*
 * Carries nothing but the nested branch, the same shape as CarregarCamposCheckinVWRequest.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class CarregarCamposCheckinRequest
    {
        public FilialRequest Filial { get; set; }
    }
}
