/*
 * Filter for postal code searches; CEP is an int here, so it carries no leading zeros.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class CEPFiltro
    {
        public int CEP { get; set; }
        public string Cidade { get; set; }
        public string Bairro { get; set; }
        public string Logradouro { get; set; }
    }
}
