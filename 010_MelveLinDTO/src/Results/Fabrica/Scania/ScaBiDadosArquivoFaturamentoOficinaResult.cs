/*
 * Bundles a file name and four path strings, generated and sent in plain and complete forms; unset
 * members stay null.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania;

public class ScaBiDadosArquivoFaturamentoOficinaResult
{
    public string NomeArquivo { get; set; }
    public string CaminhoArquivoGerado { get; set; }
    public string CaminhoArquivoEnviado { get; set; }
    public string CaminhoArquivoGeradoCompleto { get; set; }
    public string CaminhoArquivoEnviadoCompleto { get; set; }
}
