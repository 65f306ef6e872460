/*
 * Holds Empresa with two strings, Texto and TextoCarta.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacTextoCartaModel
    {
        public int Empresa { get; set; }
        public string Texto { get; set; }
        public string TextoCarta { get; set; }
    }
}
