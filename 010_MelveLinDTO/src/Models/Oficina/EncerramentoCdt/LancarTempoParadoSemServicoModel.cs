
/*
 * Holds Empresa and Revenda with a HorarioTrabalho object and the AcertaCdtAnterior flag, which is
 * false until set.
 */
namespace MelveLin.DTO.Models.Oficina.EncerramentoCdt
{
    public class LancarTempoParadoSemServicoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public HorarioTrabalho HorarioTrabalho { get; set; }
        public bool AcertaCdtAnterior { get; set; }
    }
}
