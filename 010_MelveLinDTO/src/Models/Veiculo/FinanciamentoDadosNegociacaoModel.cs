/*
 * Summarises a negotiation's financing: down payment, financed amount, term, installment value and
 * the AlienacaoFinanceira text.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class FinanciamentoDadosNegociacaoModel
    {  
        public decimal? Entrada { get; set; }
        public decimal? ValorFinanciado { get; set; }
        public int? Prazo { get; set; }
        public decimal? ValorParcelas { get; set; }
        public string AlienacaoFinanceira { get; set; }
       
    }   
}
