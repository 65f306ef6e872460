namespace MelveLin.DTO.Models.Faturamento
{
    public class SolicitacoesModel
    {
        public int CodigoSolicitacao { get; set; }
        public string DescricaoSolicitacao { get; set; }
        public decimal ValorTotal { get; set; }
    }
}
