/*
 * Holds UF strings, a nullable char flag, and optional Categoria and EnderecoMala. Unlike in
 * RetornaFatCliente, EnderecoMala is nullable here.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class UfCategoriaModel
    {
        public string UfEntrega { get; set; }
        public char? EhOrgaoPublico { get; set; }
        public int? Categoria { get; set; }
        public string UfCobranca { get; set; }
        public int? EnderecoMala { get; set; }
        public string Uf { get; set; }
    }
}
