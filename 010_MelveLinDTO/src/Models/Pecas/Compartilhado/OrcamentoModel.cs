/*
 * Budget totals live in RetornoOrcamentoModel, and OrcamentoModel adds company, dealer, contact,
 * discount and status.
 */
namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class RetornoOrcamentoModel
    {
        public long? NumeroOrcamento { get; set; }
        public decimal TotalEmPecas { get; set; }
        public decimal? TotalEmServicos { get; set; }
        public char? Franquia { get; set; }
        /// <summary>
        /// ValorFranquia is double while the totals are decimal, so adding it to TotalGeral needs a
        /// cast.
        /// </summary>
        public double ValorFranquia { get; set; }
        public decimal PCC { get; set; }
        public decimal IssRetido { get; set; }
        public decimal TotalGeral { get; set; }
    }

    public class OrcamentoModel : RetornoOrcamentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public double ValorDesconto { get; set; }
        public int Situacao { get; set; }
    }
}
