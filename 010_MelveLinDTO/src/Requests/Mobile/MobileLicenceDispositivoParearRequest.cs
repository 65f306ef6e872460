/*
 * Pairing request carrying an integer Id and a temporary PinTemp string.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class MobileLicenceDispositivoParearRequest
    {
        public int Id { get; set; }
        public string PinTemp { get; set; }
    }
}
