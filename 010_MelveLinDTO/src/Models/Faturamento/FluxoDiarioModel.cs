/*
 * Pairs a day with a count; one element of AtendimentoTotalModel.FluxoDiario.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FluxoDiarioModel
    {
        public DateTime Dia { get; set; }
        public int Quantidade { get; set; }
    }
}
