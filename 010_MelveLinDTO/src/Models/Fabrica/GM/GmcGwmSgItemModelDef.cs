/*
 * Adds item details to the six-part key; Quantidade and ValLancamento are decimals, while
 * ItemEstoque and Servico are held as text rather than as numbers.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcGwmSgItemModel : GmcGwmSgItemBaseModel
    {
        public string ComEngenharia { get; set; }
        public string LctoPs { get; set; }
        public decimal ValLancamento { get; set; }
        public decimal Quantidade { get; set; }
        public string ItemEstoque { get; set; }
        public string Servico { get; set; }
        public string TipoAquisicaoPeca { get; set; }
        public string DescServico { get; set; }
    }
}
