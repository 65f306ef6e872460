namespace MelveLin.DTO.Models.Faturamento
{
    public class PesquisaSastifacaoInternaModel
    {
        public decimal TotalLigacoes { get; set; }
        public string LigacoesRealizada { get; set; }
        public string ClienteSemContato { get; set; }
        public string LigacoesPedentes { get; set; }
    }
}
