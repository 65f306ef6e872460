/*
 * One slot of a delivery schedule. Hora and Dia are separate ints stored beside
 * DtaEntregaPrevista, and nothing here derives them from that date or keeps them in step with it.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class DadosQuadroDeEntregaModel
{
    public int Hora { get; set; }
    public int Dia { get; set; }
    public DateTime DtaEntregaPrevista { get; set; }
    public string Box { get; set; }
    public long Ficha { get; set; }
    public string NomeCliente { get; set; }
    public string NomeVendedor { get; set; }
    public string DesModelo { get; set; }
    public string DesCorExterna { get; set; }
    public string Chassi { get; set; }
}
