/*
 * Gross profit for one segment: description, percentage, counter average, profit value and
 * optional segment code.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class VendasBalcaoLucroBrutoSegmentado
    {
        public string Descricao { get; set; }
        public double PercentualLucroBruto { get; set; }
        public double MediaBalcao { get; set; }
        public double LucroBruto { get; set; }
        public int? Segmento { get; set; }
    }
}
