/*
 * A list of Alerta, null until assigned because it has no initializer.
 */
namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class AlertasV2
    {
        public List<Alerta> Alertas { get; set; }
    }
}
