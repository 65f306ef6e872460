/*
 * Adds the item values to the inherited key. Quantidade and ValLancamento are decimal, and every
 * other added value is a string.
 */
namespace MelveLin.DTO.Models.Fabrica.ObreBex
{
    public class HadSgItemModel : HadSgItemBaseModel
    {
        public string Comentario8888 { get; set; }
        public string ItemEstoque { get; set; }
        public string ItemSublet { get; set; }
        public string LctoPs { get; set; }
        public decimal Quantidade { get; set; }
        public string Servico { get; set; }
        public string Servico8888 { get; set; }
        public decimal ValLancamento { get; set; }
    }
}
