/*
 * Mechanic-slot request extended with the acting Usuario and a Motivo code.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class BloquearTempoMecanicoRequest : AgendamentoMecanicoRequest
    {
        public int Usuario { get; set; }

        public int Motivo { get; set; }
    }
}
