/*
 * Carries Empresa, Revenda and the UrlEnvioProposta address as a string.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class EnviaPropostaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlEnvioProposta { get; set; }
    }
}
