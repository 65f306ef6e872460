/*
 * Carries Marca, Familia and RadioTipoSelecao, which AtualizaServicosCalculoPeriodico reads to
 * choose a family-wide or brand-wide recalculation.
 */
namespace MelveLin.Oficina.Modulo
{
    public class CalculoPeriodicoAuxiliar
    {
        public string Marca { get; set; }
        public string Familia { get; set; }
        public int RadioTipoSelecao { get; set; }
    }
}
