/*
 * Carries a single Alias string and nothing else.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class MobileLicenceDispositivoRequest
    {
        public string Alias { get; set; }
    }
}
