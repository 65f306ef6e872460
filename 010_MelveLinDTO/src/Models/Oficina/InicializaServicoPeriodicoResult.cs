/*
 * Start data for a periodic service: contact, chassis and department-panel visibility.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class InicializaServicoPeriodicoResult
    {
        public long Contato { get; set; }
        public string Chassi { get; set; }
        public bool PainelDepartamentoVisible { get; set; }
    }
}
