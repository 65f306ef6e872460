/*
 * Pairs a customer code with the customer's name.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteSeleciona
    {
        public int Cliente { get; set; }
        public string Nome { get; set; }
    }
}
