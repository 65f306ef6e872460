/*
 * Pairs a payment value with an appraisal value for a vehicle within a negotiation and proposal.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class DiferencaAvaliacaoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Negociacao { get; set; }
        public int Proposta { get; set; }
        public string Identificacao { get; set; }
        public string Veiculo { get; set; }
        public decimal ValPagamento { get; set; }
        public decimal ValAvaliacao { get; set; }
        /// <summary>
        /// Nothing here keeps Diferenca in step with ValPagamento and ValAvaliacao, so whoever
        /// fills the object must set it.
        /// </summary>
        public decimal Diferenca { get; set; }
    }
}
