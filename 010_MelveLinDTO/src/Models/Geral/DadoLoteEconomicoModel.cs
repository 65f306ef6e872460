/*
 * Economic lot tiers for a stock item: five optional quantities, each next to a float discount,
 * plus a non-nullable multibrand quantity. The properties are declared out of numeric order, so
 * pair each QuantidadeN with DescontoN by the number in the name, not by position; unset discounts
 * read as zero.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class DadoLoteEconomicoModel
    {
        public int? Quantidade2 { get; set; }
        public int? Quantidade3 { get; set; }
        public int? Quantidade4 { get; set; }
        public int? ItemEstoque { get; set; }
        public string LoteEconomico { get; set; }
        public int? Quantidade1 { get; set; }
        public float Desconto1 { get; set; }
        public float Desconto2 { get; set; }
        public float Desconto3 { get; set; }
        public float Desconto4 { get; set; }
        public int? Quantidade5 { get; set; }
        public int QuantidadeMultimarcas { get; set; }
        public float Desconto5 { get; set; }
    }
}
