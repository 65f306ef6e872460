/*
 * Groups a non-nullable correction start date with optional end and sale dates.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class DatasVeiculoCorrecao {
     public DateTime DtaInicioCorrecao { get; set; }
     public DateTime? DtaFimCorrecao { get; set; }
     public DateTime? DtaVenda { get; set; }
}
