/*
 * Three decimal totals, SemContato, TotalLigacoes and TotalResposta, each zero when unset.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class SqlPesquisaSastifacaoInternaModel
    {
        public decimal SemContato { get; set; }
        public decimal TotalLigacoes { get; set; }
        public decimal TotalResposta { get; set; }
    }
}
