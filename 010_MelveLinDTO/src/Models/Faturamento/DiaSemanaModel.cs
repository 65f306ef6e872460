/*
 * Pairs a weekday label with a count; one element of AtendimentoTotalModel.DiaSemana.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class DiaSemanaModel
    {
        public string DiaSemana { get; set; }
        public int Quantidade { get; set; }
    }
}
