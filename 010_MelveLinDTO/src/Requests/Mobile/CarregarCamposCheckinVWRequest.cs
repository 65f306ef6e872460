/*
 * Has the same shape as CarregarCamposCheckinRequest: a single nested FilialRequest and nothing
 * else.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class CarregarCamposCheckinVWRequest
    {
        public FilialRequest Filial { get; set; }
    }
}
