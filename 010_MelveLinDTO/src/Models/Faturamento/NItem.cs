/*
 * Holds three decimal values that each read 0 when unset.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class NItem
    {
        public decimal ValorCustoMedio { get; set; }
        public decimal EstoqueAtual { get; set; }
        public decimal CustoEstoqueAtual { get; set; }
    }
}
