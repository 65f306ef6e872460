namespace MelveLin.DTO.Models.Tordavo
{
    /// <summary>
    /// A catalogue product found by part number and brand, in the form of the BeltaRo API.
    /// </summary>
    public class FraProdutoDados
    {
        public string TordavoProdutoId { get; set; }
        public string PartNumber { get; set; }
        public string Descricao { get; set; }
        public string AplicacaoResumo { get; set; }
        public string MarcaId { get; set; }
        public string MarcaNome { get; set; }
        public string NCM { get; set; }
        public string EanCod { get; set; }
        public double EmbalagemAltura { get; set; }
        public double EmbalagemComprimento { get; set; }
        public double EmbalagemLargura { get; set; }
        public double PesoBruto { get; set; }
        public double QuantidadePecasEmbalagem { get; set; }
    }
}
