/*
 * Full input to store a financing simulation: branch, sequence, proposal and negotiation numbers,
 * simulation id and key, dealer and CNPJ data, customer document and person type, vehicle model
 * and type, financed amount, down payment, rate, term, installment and regional code.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class GravarSimulacaoCompletoModel
    {
        public BancoVWFilial Filial { get; set; }
        public int Sequencia { get; set; }
        public int Proposta { get; set; }
        public int Negociacao { get; set; }
        public string IdSimulacao { get; set; }
        public double ValorFinanciamento { get; set; }
        public string NovoUsado { get; set; }
        public int AnoModelo { get; set; }
        public string Chave { get; set; }
        public string Dealer { get; set; }
        public double PorcentagemEntrada { get; set; }
        public string Cnpj { get; set; }
        public string ClienteCpfCnpj { get; set; }
        public string TipoPessoa { get; set; }
        public string Modelo { get; set; }
        public string DescricaoModelo { get; set; }
        public double TaxaFinanciamento { get; set; }
        public int Prazo { get; set; }
        /// <summary>
        /// Inclusion date held as text; this type does no date parsing.
        /// </summary>
        public string DataInclusao { get; set; }
        public bool HabilitaOutrosPlanos { get; set; }
        public decimal ValorParcela { get; set; }
        public string TipoBem { get; set; }
        public string CodigoRegional { get; set; }
        public int PesoTabela { get; set; }
        public decimal ValorEntrada { get; set; }
    }
}
