/*
 * Holds four movement dates, where only DtaVenda is nullable and may be absent.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class VeiVeiculoDatasMovimentoModel
{
     public DateTime DtaEntrada { get; set; }
     public DateTime DtaInicioCorrecao { get; set; }
     public DateTime DtaFatFabrica { get; set; }
     public DateTime? DtaVenda { get; set; }
}
