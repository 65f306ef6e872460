/*
 * Detail line holding an item or service with nullable quantities, a price policy and a price.
 * Chave is a string and Contato is a long; ListarReparosPendentesResponse also has both, but there
 * Contato is an int.
 */
namespace MelveLin.DTO.Responses.Oficina.FichaSeguimento.Consulta
{
    public class ListarReparosPendentesDetalheResponse
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Tipo { get; set; }
        public long Contato { get; set; }
        public string Chave { get; set; }
        public string ItemEstoque { get; set; }
        public string DesItemEstoque { get; set; }
        public decimal? Quantidade { get; set; }
        public decimal? QuantidadeDisponivel { get; set; }
        public string TipoServicoOs { get; set; }
        public int? PoliticaPreco { get; set; }
        public decimal? Preco { get; set; }
    }
}
