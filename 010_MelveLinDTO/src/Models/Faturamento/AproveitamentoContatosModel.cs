/*
 * Holds the two integer counts Atendimentos and Finalizados.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class AproveitamentoContatosModel
    {
        public int Atendimentos { get; set; }
        public int Finalizados { get; set; }
    }
}
