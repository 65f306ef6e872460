/*
 * Sends an optional client number and receives it back with the client's name.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ValidaClienteNfDespesasRequest
    {
        public int? Cliente { get; set; }
    }

    public class ValidaClienteNfDespesasResult
    {
        public int? Cliente { get; set; }
        public string NomeCliente { get; set; }
    }
}
