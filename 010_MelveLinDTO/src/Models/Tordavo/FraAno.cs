/*
 * Wraps a single Ano value, kept as a string rather than a number.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class FraAno
    {
        public string Ano { get; set; }
    }
}
