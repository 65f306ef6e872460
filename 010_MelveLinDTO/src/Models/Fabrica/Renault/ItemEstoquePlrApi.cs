/*
 * Pairs an integer stock item with its double-valued PrecoGarantia.
 */
namespace MelveLin.DTO.Models.Fabrica.Renault;

public class ItemEstoquePlrApi
{
    public int ItemEstoque { get; set; }
    public double PrecoGarantia { get; set; }
}
