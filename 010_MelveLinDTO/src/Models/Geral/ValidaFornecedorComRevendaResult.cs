/*
 * Returns a revenda's client code and its name.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ValidaFornecedorComRevendaResult
    {
        public int CodClienteRevenda { get; set; }
        
        public string NomeRevenda { get; set; }
    }
}
