/*
 * Counter sales for one segment: share, gross-profit percentage, average, profit and optional
 * segment code.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class VendasBalcaoSegmento
    {
        public string Descricao { get; set; }
        public double PercentualBalcao { get; set; }
        public double PercentualLucroBruto { get; set; }
        public double MediaBalcao { get; set; }
        public double LucroBruto { get; set; }
        public int? Segmento { get; set; }
    }
}
