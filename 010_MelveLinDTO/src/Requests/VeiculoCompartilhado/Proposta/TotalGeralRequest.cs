/*
 * Holds an integer Prazo with decimal ValParcelas and ValEntrada amounts.
 */
namespace MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta
{
    public class TotalGeralRequest
    {
        public int Prazo { get; set; }
        public decimal ValParcelas { get; set; }
        public decimal ValEntrada { get; set; }
    }
}
