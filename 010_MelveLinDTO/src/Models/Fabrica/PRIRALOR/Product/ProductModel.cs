/*
 * Holds one product row. Its strings start as string.Empty, so unset values are empty, not null.
 */
namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Product;

public class ProductModel
{
    public int Familia { get; set; }
    public string ConfigureCode { get; set; } = string.Empty;
    public string ModeloServico { get; set; } = string.Empty;
    public string DesModelo { get; set; } = string.Empty;
}
