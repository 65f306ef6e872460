/*
 * Stored proposal result: bank, table, rate, value, installment, term and down payment, with a
 * send date. Taxa, Fator and IdFinanceira are nullable.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class RetornoPropostaModel
    {
        public int IdProposta { get; set; }
        public string? Status { get; set; }
        public int IdBanco { get; set; }
        public int? IdFinanceira { get; set; }
        public string? Tabela { get; set; }
        public double? Taxa { get; set; }
        public double Valor { get; set; }
        public double Parcela { get; set; }
        public int Prazo { get; set; }
        public double ValorEntrada { get; set; }
        public double? Fator { get; set; }
        public DateTime DataEnvio { get; set; }
    }
}
