/*
 * Compact pedido line keyed by Empresa, Revenda and Pedido, with item text and integer QtdePedida
 * and QtdeBaixada counts.
 */
namespace MelveLin.DTO.Models.Pecas;

public class PecItemPedidoResumido
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public string Pedido { get; set; }
    public string ItemEdicao { get; set; }
    public string DesItemEstoque { get; set; }
    public int QtdePedida { get; set; }
    public int QtdeBaixada { get; set; }   
}
