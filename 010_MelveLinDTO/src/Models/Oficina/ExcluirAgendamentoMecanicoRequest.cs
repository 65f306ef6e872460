/*
 * Mechanic-slot request plus the Contato being removed and a Motivo code.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ExcluirAgendamentoMecanicoRequest : AgendamentoMecanicoRequest
    {
        public long Contato { get; set; }

        public int Motivo { get; set; }
    }
}
