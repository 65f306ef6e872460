/*
 * Pairs a path string with a file name string, with no checks on either.
 */
namespace MelveLin.DTO.Responses.FluxoOficina.Agendamento
{

    public class VincularDocumentosListaResponse
    {
        public string Caminho { get; set; }
        public string NomeArquivo { get; set; }
    }
}
