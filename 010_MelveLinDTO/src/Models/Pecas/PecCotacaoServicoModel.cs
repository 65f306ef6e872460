namespace MelveLin.DTO.Models.Pecas
{
    public class PecCotacaoServicoModel : PecCotacaoServicoBaseModel
    {
        public int DesServico { get; set; }
        public decimal Quantidade { get; set; }
        public string Cotacao { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Sequencia { get; set; }
    }
}
