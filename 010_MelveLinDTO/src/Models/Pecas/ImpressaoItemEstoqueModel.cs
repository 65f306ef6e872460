/*
 * Item fields for printing: ItemEstoquePub, CodEanGtin, CodEanTribGtin, description, PrecoAVista,
 * and ItemEstoque held as text.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class ImpressaoItemEstoqueModel
    {
        public string ItemEstoquePub { get; set; }
        public string CodEanGtin { get; set; }
        public string CodEanTribGtin { get; set; }
        public string DesItemEstoque { get; set; }
        public decimal PrecoAVista { get; set; }
        public string ItemEstoque { get; set; }
    }

}
