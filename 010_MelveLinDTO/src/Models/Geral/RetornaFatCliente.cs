/*
 * Holds a contact id, two UF strings, an optional Categoria, EnderecoMala and an optional
 * CodLocalEntrega. The nullable ints stay null when absent.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class RetornaFatCliente
    {
        public int Contato { get; set; }
        public string UfEntrega { get; set; }
        public string UfCobranca { get; set; }
        public int? Categoria { get; set; }
        public int EnderecoMala { get; set; }
        public int? CodLocalEntrega { get; set; }
    }
}
