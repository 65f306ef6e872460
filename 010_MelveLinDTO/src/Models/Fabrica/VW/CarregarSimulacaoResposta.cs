/*
 * Loaded financing simulation: term, installment, financed and down-payment amounts, rate, table
 * weight, model year, sequence, proposal and negotiation text, plus the nested Filial and Resposta
 * objects.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class CarregarSimulacaoResposta
    {
        public int Prazo { get; set; }
        public int ValorParcela { get; set; }
        public double ValorFinanciamento { get; set; }
        public BancoVWFilial Filial { get; set; }
        public int TaxaFinanciamento { get; set; }
        public BancoVWResposta Resposta { get; set; }
        public double ValorEntrada { get; set; }
        public decimal PesoTabela { get; set; }
        public int AnoModelo { get; set; }
        public int Sequencia { get; set; }
        public string Proposta { get; set; }
        public string Negociacao { get; set; }
    }
}
