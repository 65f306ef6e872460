/*
 * Sends a Cliente id with PagamentosSelecionados held in a single string.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class RegistraPagamentosClienteRequest
    {
        public string PagamentosSelecionados { get; set; }
        public int Cliente { get; set; }
    }
}
