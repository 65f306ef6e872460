/*
 * Carries two doubles, Rentabilidade and Despesas; neither is computed in this class.
 */
namespace MelveLin.DTO.Models.Atendimentos
{
    public class RetornaDadosRentabilidade
    {
        public double Rentabilidade { get; set; }

        public double Despesas { get; set; }
    }
}
