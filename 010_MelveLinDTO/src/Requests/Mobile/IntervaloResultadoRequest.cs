/*
 * Describes a result window as two strings, start and count, rather than numbers.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class IntervaloResultadoRequest
    {
        public string Inicio { get; set; }
        public string Quantidade { get; set; }
    }
}
