/*
 * Four decimal call totals; none of them is computed from the others here.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class PesquisaSastifacaoInternaModel
    {
        public decimal TotalLigacoes { get; set; }
        public decimal LigacoesRealizada { get; set; }
        public decimal ClienteSemContato { get; set; }
        public decimal LigacoesPedentes { get; set; }
    }
}
