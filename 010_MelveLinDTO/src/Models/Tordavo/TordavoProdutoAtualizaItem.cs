/*
 * Carries Ncm, Descricao, EanCode and PartNumber strings for the item identified by Empresa and
 * the int ItemEstoque.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class TordavoProdutoAtualizaItem
    {
        public string Ncm { get; set; }
        public string Descricao { get; set; }
        public string EanCode { get; set; }
        public int Empresa { get; set; }
        public int ItemEstoque { get; set; }
        public string PartNumber { get; set; }
    }
}
