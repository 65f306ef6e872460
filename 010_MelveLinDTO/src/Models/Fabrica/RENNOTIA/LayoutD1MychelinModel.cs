/*
 * Holds one sale row: the sale date, client number, item code, person type character and quantity
 * as a decimal.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class LayoutD1MychelinModel
{
    public DateTime DataVenda { get; set; }
    public int Cliente { get; set; }
    public string ItemEstoquePub { get; set; }
    public char Fisjur { get; set; }
    public decimal Quantidade { get; set; }
}
