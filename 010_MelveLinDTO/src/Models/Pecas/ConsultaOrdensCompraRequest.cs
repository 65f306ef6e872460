namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Carries a purchase-order search. Number, contact and date each run as Inicial to Final pairs
    /// that may be null, plus the application scope, SequenciaOrdenacao, an optional Usuario and
    /// IncluirCotacaoComlink.
    /// </summary>
    public class ConsultaOrdensCompraRequest
    {
        public int? NumeroInicial { get; set; }
        public string ContatoInicial { get; set; }
        public DateTime? DataInicial { get; set; }
        public int EmpresaAplicacao { get; set; }
        public int RevendaAplicacao { get; set; }
        public string SequenciaOrdenacao { get; set; }
        public int? NumeroFinal { get; set; }
        public string ContatoFinal { get; set; }
        public DateTime? DataFinal { get; set; }
        public int? Usuario { get; set; }
        public char? IncluirCotacaoComlink { get; set; }
    }
}
