
/*
 * Declares the same four fields as LancarTempoParadoSemServicoModel separately, plus a nullable
 * DataAbertura, a TipoDiaUtil number and a HoraTermino time.
 */
namespace MelveLin.DTO.Models.Oficina.EncerramentoCdt
{
    public class LancarTempoParadoComServicoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public HorarioTrabalho HorarioTrabalho { get; set; }
        public bool AcertaCdtAnterior { get; set; }
        public DateTime? DataAbertura { get; set; }
        public int TipoDiaUtil { get; set; }
        public DateTime HoraTermino { get; set; }
    }
}
