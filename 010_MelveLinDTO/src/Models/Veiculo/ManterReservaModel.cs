/*
 * Defines the request body for keeping a vehicle reservation, which names the vehicle and the
 * user's company and branch. Alongside it is a Swashbuckle example provider that supplies a filled
 * sample for the generated API documentation.
 */
using Swashbuckle.AspNetCore.Filters;
namespace MelveLin.DTO.Models.Veiculo;

public class ManterReservaModel
{
    public string CodigoVeiculo { get; set; }

    public int VeiculoEmpresa { get; set; }

    public string Chassi { get; set; }

    public int? PedidoFabrica { get; set; }

    public string NovoUsado { get; set; }

    public int CodigoUsuario { get; set; }

    public int UsuarioEmpresa { get; set; }

    public int UsuarioRevenda { get; set; }
}

/// <summary>
/// GetExamples returns a new instance on each call. The sample leaves PedidoFabrica null and sets
/// NovoUsado to "U".
/// </summary>
public class ManterReservaModelExample: IExamplesProvider<ManterReservaModel>
{
    public ManterReservaModel GetExamples()
    {
        return new ManterReservaModel()
        {
            CodigoVeiculo = "VU200156",
            VeiculoEmpresa = 1,
            Chassi = "9BWAA45Z5F4011924",
            PedidoFabrica = null,
            NovoUsado = "U",
            CodigoUsuario = 0,
            UsuarioEmpresa = 1,
            UsuarioRevenda = 1
        };
    }
}
