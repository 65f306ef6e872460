/*
 * Carries a company customer lookup: code, name, CNPJ, and origin resale code and name.
 */
namespace MelveLin.DTO.Results.Geral
{
    public class ConsultaClienteJuridicoResponse
    {
        public int Cliente { get; set; }
        public string Nome { get; set; }
        public string Cnpj { get; set; }
        public int RevendaOrigem { get; set; }
        public string NomeRevendaOrigem { get; set; }
    }
}
