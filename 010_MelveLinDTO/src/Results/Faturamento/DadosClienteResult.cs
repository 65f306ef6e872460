/*
 * Holds a client's document, its type and name as strings.
 */
namespace MelveLin.DTO.Results.Faturamento
{
    public class DadosClienteResult
    {
        public string Documento { get; set; }
        public string Tipo { get; set; }
        public string Nome { get; set; }
    }
}
