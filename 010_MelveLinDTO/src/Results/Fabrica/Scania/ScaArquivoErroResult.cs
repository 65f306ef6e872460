/*
 * Error row for one file, holding a numeric id and name, a header name, a single-character
 * IndicadorEntradaSaida flag and a description text.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaArquivoErroResult
    {
        public int Arquivo { get; set; }
        public string ArquivoNome { get; set; }
        public string NomeHeader { get; set; }
        public char IndicadorEntradaSaida { get; set; }
        public string Descricao { get; set; }
    }
}
