/*
 * Mechanic-slot request plus an optional interval that stays null when not supplied.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class DividirAgendamentoMecanicoRequest : AgendamentoMecanicoRequest
    {
        public int? IntervaloAgendamento { get; set; }
    }
}
