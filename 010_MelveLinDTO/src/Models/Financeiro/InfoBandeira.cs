/*
 * Pairs a numeric code, Cod, with a brand name string.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class InfoBandeira
    {
        public int Cod { get; set; }
        public string Bandeira { get; set; }
    }
}
