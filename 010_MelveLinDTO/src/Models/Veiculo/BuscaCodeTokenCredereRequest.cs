/*
 * Request payload pairing a UrlMelveLin address with a Cnpj, both plain strings.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class BuscaCodeTokenCredereRequest
    {
        public string UrlMelveLin { get; set; }
        public string Cnpj { get; set; }
    }
}
