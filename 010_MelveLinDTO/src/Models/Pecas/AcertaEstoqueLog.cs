/*
 * Holds one entry of a stock-adjustment log: two item codes plus a free-text observacao.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class AcertaEstoqueLog
    {
        public string itemEstoque { get; set; }

        public string itemEstoquePub { get; set; }

        public string observacao { get; set; }
    }
}
