/*
 * Holds a vehicle reservation request keyed by vehicle code and branch. PedidoFabrica here is a
 * nullable string.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class ManterReservaVeiculoModel
{
    public string CodigoVeiculo { get; set; }

    public int CodigoFilial { get; set; }

    public string Chassi { get; set; }

    public string? PedidoFabrica { get; set; } = null;

    public string NovoUsado { get; set; }
}
