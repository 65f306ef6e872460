/*
 * Holds date ranges: the first type fills its bounds from today's date through PrimeiraHora and
 * UltimaHora once per new instance, and the second leaves both bounds unset.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaExclusaoOsDataCorrenteResult
    {
        public DateTime DataInicial { get; set; } = DateTime.Today.PrimeiraHora();
        public DateTime DataFinal { get; set; } = DateTime.Today.UltimaHora();
    }

    public class DataCorrenteFiltroKafkaResult
    {
        public DateTime DataInicio { get; set; }
        public DateTime DataFinal { get; set; }
    }

}
