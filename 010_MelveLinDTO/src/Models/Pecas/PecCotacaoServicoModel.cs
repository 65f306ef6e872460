namespace MelveLin.DTO.Models.Pecas
{
    public class PecCotacaoServicoModel : PecCotacaoServicoBaseModel
    {
        public int DesServico { get; set; }
        public decimal Quantidade { get; set; }
    }
}
