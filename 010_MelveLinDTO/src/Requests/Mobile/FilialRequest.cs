/*
 * Identifies a branch for most mobile requests, as a string code plus Bandeira.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class FilialRequest
    {
        public string CodigoFilial { get; set; }
        public string Bandeira { get; set; }
    }
}
