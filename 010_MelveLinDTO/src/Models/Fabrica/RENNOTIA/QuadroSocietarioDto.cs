/*
 * Holds one entry of a company's shareholder table. It has CNPJ, name, partner name, partner
 * qualification and a status, all kept as strings.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class QuadroSocietarioDto
    {
        public string Cr093Cnpj { get; set; }
        public string Cr093Nome { get; set; }
        public string Cr093QsaNome { get; set; }
        public string Cr093QsaQual { get; set; }
        public string Status { get; set; }
    }
}
