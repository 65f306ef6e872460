namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// Fields shared by the requests that register and update the file catalogue. Arquivo is the
    /// file's number, and IndicadorEntradaSaida is a single character whose allowed values are not
    /// checked here.
    /// </summary>
    public class ScaArquivosCoresRequestBase
    {
        /// <summary>
        /// Arquivo.
        /// </summary>
        public int Arquivo { get; set; }
        
        /// <summary>
        /// NomeArquivo.
        /// </summary>
        public string NomeArquivo { get; set; }
        
        /// <summary>
        /// DescricaoArquivo.
        /// </summary>
        public string? DescricaoArquivo { get; set; }
        
        /// <summary>
        /// IndicadorEntradaSaida.
        /// </summary>
        public char IndicadorEntradaSaida { get; set; }
    }
}
