/*
 * Plain request holding two integer keys, Empresa and Revenda, plus a Proposta string.
 */
namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    public class SimulacaoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Proposta { get; set; }
    }
}
