/*
 * Holds a flag to open the purchase-reason selection, plus its code and description options.
 */
namespace MelveLin.DTO.Models.Pecas;

public class MotivoCompraModel
{
    public bool AbreMotivoCompra { get; set; }
    public List<SelecaoModel> SelecaoModel { get; set; }
}
