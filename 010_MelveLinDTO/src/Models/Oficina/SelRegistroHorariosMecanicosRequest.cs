/*
 * Carries the SelRegistroEmpresaRevenda text, a required DataAgenda and the Selecionados text.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class SelRegistroHorariosMecanicosRequest
    {
        public string SelRegistroEmpresaRevenda { get; set; }
        public DateTime DataAgenda { get; set; }
        public string Selecionados { get; set; }
    }
}
