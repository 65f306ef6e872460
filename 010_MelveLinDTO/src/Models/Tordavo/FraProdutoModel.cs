/*
 * Describes a product with its Partnumber, two descriptions and int ids for brand, family, group
 * and system; Id and ProdutoId are string identifiers kept apart from the long IdFraProduto.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class FraProdutoModel : FraProdutoBaseModel
    {
        public int IdFraMarca { get; set; }
        public string Id { get; set; }
        public string ProdutoId { get; set; }
        public string Partnumber { get; set; }
        public string Descricao { get; set; }
        public string DescricaoAplicacao { get; set; }
        public int IdFraFamilia { get; set; }
        public int IdFraGrupo { get; set; }
        public long IdFraProduto { get; set; }
        public int IdFraSistema { get; set; }
    }
}
