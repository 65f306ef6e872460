/*
 * Adds a decimal Preco and the DateTime DtaPrecoAtual to the fields inherited from
 * PecTabelaPrecoItemBaseModel.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecTabelaPrecoItemModel : PecTabelaPrecoItemBaseModel
    {
        public decimal Preco { get; set; }
        public DateTime DtaPrecoAtual { get; set; }
    }
}
