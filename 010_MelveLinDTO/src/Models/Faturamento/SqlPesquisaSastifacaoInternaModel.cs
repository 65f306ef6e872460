namespace MelveLin.DTO.Models.Faturamento
{
    public class SqlPesquisaSastifacaoInternaModel
    {
        public string SemContato { get; set; }
        public decimal TotalLigacoes { get; set; }
        public decimal TotalResposta { get; set; }
    }
}
