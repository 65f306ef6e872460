/*
 * Wraps a GerLogLgpd list; the empty constructor leaves Filtro null, and the other stores the
 * passed list itself.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerLogLgpdFiltro
    {
        public GerLogLgpdFiltro()
        {
        }

        public GerLogLgpdFiltro(List<GerLogLgpd> filtro)
        {
            Filtro = filtro;
        }

        public List<GerLogLgpd> Filtro { get; set; }
    }
}
