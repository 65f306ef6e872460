/*
 * Request holding only a file name, in ArquivoNome.
 */
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaAgendaRequest
    {
        public string ArquivoNome { get; set; }
    }
}
