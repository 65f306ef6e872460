/*
 * Groups three int identifiers, Empresa, Revenda and Usuario, with an optional redirect URL
 * string.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class NotificaMaisModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string? UrlRedirec { get; set; }
    }
}
