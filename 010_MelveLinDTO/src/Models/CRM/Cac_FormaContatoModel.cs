/*
 * Holds one row keyed by Empresa; every other field, including the IndicadorPresenca and
 * UtilizarFap flags, is a string.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class Cac_FormaContatoModel
    {
        public int Empresa { get; set; }
        public string TipoFormaContato { get; set; }
        public string FormaContato { get; set; }
        public string DesFormaContato { get; set; }
        public string IndicadorPresenca { get; set; }
        public string UtilizarFap { get; set; }
    }
}
