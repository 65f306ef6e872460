/*
 * Filters by a range from DataInicial to DataFinal; both dates are non-nullable, so unset ones
 * read DateTime.MinValue.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara
{
    public class RennotiaClaraResumofinanceiroFiltroModel
    {
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
