/*
 * Wraps a single string property, DocaDestinoWms.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class WMSDoca
    {
        public string DocaDestinoWms { get; set; }
    }
}
