/*
 * Groups what a dealer web-service call needs: endpoint URL, user, password, e-mail and the dealer
 * account. All five are plain strings that default to null.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class ParametrosWebServiceConcenssionariaModel
    {
        public string Url { get; set; }
        public string Usuario { get; set; }
        public string Senha { get; set; }
        public string Email { get; set; }
        public string ContaConcessionario { get; set; }
    }
}
