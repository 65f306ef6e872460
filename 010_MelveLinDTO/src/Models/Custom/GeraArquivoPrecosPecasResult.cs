namespace MelveLin.DTO.Models.Custom
{
    /// <summary>
    /// One parts price file line: GrupoDaMontadora char, stock item as int and as text, brand,
    /// description, usage and current public price as decimal.
    /// </summary>
    public class GeraArquivoPrecosPecasResult
    {
        public char GrupoDaMontadora { get; set; }
        public int ItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public string Marca { get; set; }
        public string DesItemEstoque { get; set; }
        public string UtilizacaoItem { get; set; }
        public decimal PrecoPublicoAtual { get; set; }
    }
}
