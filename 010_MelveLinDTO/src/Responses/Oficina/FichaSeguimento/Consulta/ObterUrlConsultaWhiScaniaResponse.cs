/*
 * Carries only a URL string, which is null until set.
 */
namespace MelveLin.DTO.Responses.Oficina.FichaSeguimento.Consulta
{
    public class ObterUrlConsultaWhiScaniaResponse
    {
        public string Url { get; set; }
    }
}
