/*
 * Result row pairing an ItemEstoque with its QtdePedida and Quantidade integers.
 */
namespace MelveLin.DTO.Models.Pecas;

public class PecItemPedidoPecaPendenteResult
{
    public int ItemEstoque { get; set; }
    public int QtdePedida { get; set; }
    public int Quantidade { get; set; }
}
