/*
 * Holds Cr093CNAESecundarias for one Cr093Cnpj, all as strings, plus a separate Status.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class CnaeSecundarioDto
    {
        public string Cr093Cnpj { get; set; }
        public string Cr093Nome { get; set; }
        public string Cr093CNAESecundarias { get; set; }
        public string Status { get; set; }
    }
}
