namespace MelveLin.DTO.Models.Geral
{
    public class GerLogLgpdFiltro
    {
        public List<GerLogLgpd> Filtro { get; set; }
    }
}
