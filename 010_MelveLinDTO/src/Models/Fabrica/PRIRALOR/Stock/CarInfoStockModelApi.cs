/*
 * Pairs a Vin with its Status, both as strings.
 */
namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Stock
{
    public class CarInfoStockModelApi
    {
        public string Vin { get; set; }
        public string Status { get; set; }
    }
}
