/*
 * Holds one stock record: the reseller id, the inventory date as day, month and year strings, the
 * product id, the stock quantity as a double and the minimum stock as a string.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class LayoutArqEstoque
{
    public string IdErpResell { get; set; }
    public string DayInventory { get; set; }
    public string MonthInventory { get; set; }
    public string YearInventory { get; set; }
    public string IdCaiProduct { get; set; }
    public double QuantityStock { get; set; }
    public string QuantityMinimumStock { get; set; }
}
