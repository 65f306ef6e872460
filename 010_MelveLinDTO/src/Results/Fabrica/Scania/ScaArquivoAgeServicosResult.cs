/*
 * Carries a file name plus generated and sent paths, each in a plain and a complete form, with no
 * checks.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaArquivoAgeServicosResult
    {
        public string NomeArquivo { get; set; }
        public string CaminhoArquivoGerado { get; set; }
        public string CaminhoArquivoEnviado { get; set; }
        public string CaminhoArquivoGeradoCompleto { get; set; }
        public string CaminhoArquivoEnviadoCompleto { get; set; }
    }
}
