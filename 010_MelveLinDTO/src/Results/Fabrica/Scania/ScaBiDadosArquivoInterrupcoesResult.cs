/*
 * Stores a file's name and its generated and sent locations, plain and complete; the type adds no
 * behaviour beyond storage.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania;

public class ScaBiDadosArquivoInterrupcoesResult
{
    public string NomeArquivo { get; set; }
    public string CaminhoArquivoGerado { get; set; }
    public string CaminhoArquivoEnviado { get; set; }
    public string CaminhoArquivoGeradoCompleto { get; set; }
    public string CaminhoArquivoEnviadoCompleto { get; set; }
}
