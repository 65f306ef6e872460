/*
 * Holds the two integer counts Finalizados and Visitas.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class AproveitamentoVistasModel
    {
        public int Finalizados { get; set; }
        public int Visitas { get; set; }
    }
}
