/*
 * Extends PecItemPedidoModel with six integers suffixed R: a PedidoR, an ItemR and four Qtde
 * counts.
 */
namespace MelveLin.DTO.Models.Pecas;

public class RetornaPecItemPedidoParaSubstituicao : PecItemPedidoModel
{
    public int PedidoR { get; set; }
    public int QtdePedidaR { get; set; }
    public int QtdeBaixadaR { get; set; }
    public int QtdeVinculadaR { get; set; }
    public int QtdeBoTransporteR { get; set; }
    public int ItemR { get; set; }
}
