/*
 * Row type for ConsultaReceptivoResult.ListaVeiculos; ProprietarioAtual is a nullable single
 * character, not a bool.
 */
namespace MelveLin.DTO.Models.Oficina.GestaoPosVendas;
public class SelecaoVeiculos
{
    public long Cliente { get; set; }
    public string? Nome { get; set; }
    public string? Chassi { get; set; }
    public string? Placa { get; set; }
    public char? ProprietarioAtual { get; set; }
}
