/*
 * Has the same five string members as the other file results; each path is set on its own, with no
 * link between plain and Completo forms.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaArquivoRecursoResult
    {
        public string NomeArquivo { get; set; }
        public string CaminhoArquivoGerado { get; set; }
        public string CaminhoArquivoEnviado { get; set; }
        public string CaminhoArquivoGeradoCompleto { get; set; }
        public string CaminhoArquivoEnviadoCompleto { get; set; }
    }
}
