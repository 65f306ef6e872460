/*
 * Holds a flag to open the client-type selection, plus its code and description options.
 */
namespace MelveLin.DTO.Models.Pecas;

public class TipoClienteModel
{
    public bool AbreTipoCliente { get; set; }
    public List<SelecaoModel> SelecaoModel { get; set; }
}
