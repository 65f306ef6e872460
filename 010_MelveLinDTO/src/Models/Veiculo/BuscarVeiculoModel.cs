/*
 * Carries one vehicle's stock and sale data as settable properties. Almost every value is nullable
 * so that absent fields can stay null. The explicit null and 0 initializers give the same values
 * the language default would.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class BuscarVeiculoModel
{
    public string? Veiculo { get; set; } = null;

    public string? PedidoFabrica { get; set; } = null;

    public string? NovoUsado { get; set; } = null;

    public string? Chassi { get; set; } = null;

    public int? AnoFabricacao { get; set; } = null;

    public int? AnoModelo { get; set; } = null;

    /// <summary>
    /// Reservado is a non-nullable char with no initializer, so it holds '\0' until set; Pedido
    /// below behaves the same way.
    /// </summary>
    public char Reservado { get; set; }

    public string? Modelo { get; set; } = null;

    public string? DesModelo { get; set; } = null;

    public decimal? PrecoPublico { get; set; } = null;

    public long? Quilometragem { get; set; } = null;

    public DateTime? DtaFimReserva { get; set; } = null;

    public string? DesCor { get; set; } = null;

    public string? RazaoSocial { get; set; } = null;

    public DateTime? DtaVenda { get; set; } = null;

    public DateTime? DtaInicioCorrecao { get; set; } = null;

    public DateTime? DtaFatFabrica { get; set; } = null;

    public DateTime? DtaEntrada { get; set; } = null;

    public string? Pacote { get; set; } = null;

    /// <summary>
    /// Empresa and RevendaOrigem are non-nullable ints, so they read as 0 rather than null when not
    /// filled.
    /// </summary>
    public int Empresa { get; set; } = 0;

    public string? NomeMarca { get; set; } = null;

    public string? DesFamilia { get; set; } = null;

    public string? DesCombustivel { get; set; } = null;

    public string? Placa { get; set; } = null;

    public int RevendaOrigem { get; set; } = 0;

    public string? DesSituacao { get; set; } = null;

    public string? VagaEstoque { get; set; } = null;

    /// <summary>
    /// DiasEstoque is nullable, so a missing count stays null instead of reading as zero.
    /// </summary>
    public int? DiasEstoque { get; set; } = null;

    public decimal? PrecoConcessionaria { get; set; } = null;

    public decimal? PercentualLucro { get; set; } = null;

    public string? EdicaoModelo { get; set; } = null;

    public string? TipoPintura { get; set; } = null;

    public decimal? FreteVenda { get; set; } = null;

    public decimal? ValSeguro { get; set; } = null;

    public string? FormulaCusteio { get; set; } = null;

    public decimal? ValCompra { get; set; } = null;

    public long? Proposta { get; set; } = null;

    public char Pedido { get; set; }
}
