/*
 * Identifies one stock item by order, contact, company and Revenda, with its blocked-discount
 * condition and that condition's percentage.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class ItemAtendimentoModel
    {
        public string CondicaoBloqueioDesconto { get; set; }
        public string Contato { get; set; }
        public int Empresa { get; set; }
        public string ItemEstoque { get; set; }
        public string Ordem { get; set; }
        public decimal PercentualDescontoCondicaoBloqueado { get; set; }
        public int Revenda { get; set; }
    }
}
