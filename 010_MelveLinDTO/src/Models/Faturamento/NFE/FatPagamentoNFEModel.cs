/*
 * One payment entry. GrupoCartao is null unless a card group is attached, so readers must check it
 * before use.
 */
namespace MelveLin.DTO.Models.Faturamento.NFE
{
    public class FatPagamentoNFEModel
    {
        public string TipoPagamento { get; set; }
        public decimal ValorPagamento { get; set; }
        public char? IndentificadorPagamento { get; set; }
        public string DescricaoPagamento { get; set; }
        public FatCartaoNFEModel GrupoCartao { get; set; }
    }
}
