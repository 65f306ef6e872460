/*
 * Print file for a romaneio: content as a list of Base64 strings, a file name, an optional printer
 * driver code, a print interval and a print command.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class PecRomaneioArquivoModel
    {
        public List<string> ConteudoArquivoBase64 { get; set; }
        public string NomeArquivo { get; set; }
        public int? CodigoImpressoraDriverProprietario { get; set; }
        public int IntervaloImpressao { get; set; }
        public string ComandoDeImpressao { get; set; }
    }
}
