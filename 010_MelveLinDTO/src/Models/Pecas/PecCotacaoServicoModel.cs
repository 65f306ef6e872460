/*
 * Quotation service line: inherited key plus service description and quantity.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecCotacaoServicoModel : PecCotacaoServicoBaseModel
    {
        public string DesServico { get; set; }
        public decimal Quantidade { get; set; }
    }
}
