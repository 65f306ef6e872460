/*
 * Holds an Id with Imagens and Especificacoes, each kept as one string, unlike the list in
 * TordavoProduto.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class TordavoProdutoCesta
    {
        public string Id { get; set; }
        public string Imagens { get; set; }
        public string Especificacoes { get; set; }
    }
}
