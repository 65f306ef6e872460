/*
 * Carries a single string, CodigoConcessaoVega, and nothing else.
 */
namespace MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara
{
    public class InicializaSGClaraModel
    {
        public string CodigoConcessaoVega { get; set; }
    }
}
