/*
 * Extends PecTabelaPrecoBaseModel with one text field, Descricao.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecTabelaPrecoModel : PecTabelaPrecoBaseModel
    {
        public string Descricao { get; set; }
    }
}
