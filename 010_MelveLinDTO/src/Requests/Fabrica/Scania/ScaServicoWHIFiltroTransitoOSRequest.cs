/*
 * Filter for service orders in transit: Status and the DataInicio to DataFinal range are always
 * present, while Empresa, Revenda, NumeroOs, Movimento and NumeroLote are nullable and may be
 * omitted.
 */
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaServicoWHIFiltroTransitoOSRequest
    {
        public int Status { get; set; }
        public DateTime DataInicio { get; set; }
        public DateTime DataFinal { get; set; }
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public int? NumeroOs { get; set; }
        public char? Movimento { get; set; }
        public int? NumeroLote { get; set; }
    }
}
