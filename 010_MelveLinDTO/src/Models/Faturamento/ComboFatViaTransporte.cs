/*
 * String pair of ViaTransporte and its description; FatViaTransporteBaseModel holds the same code
 * as an int.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ComboFatViaTransporte
    {
        public string ViaTransporte { get; set; }
        public string DesViaTransporte { get; set; }
    }
}
