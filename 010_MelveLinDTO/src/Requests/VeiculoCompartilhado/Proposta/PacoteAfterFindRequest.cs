/*
 * Pairs a company and a Pacote code with the current ValModelo.
 */
namespace MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta
{
    public class PacoteAfterFindRequest
    {
        public int Empresa { get; set; }
        public string Pacote { get; set; }
        public decimal ValModelo { get; set; }
    }
}
