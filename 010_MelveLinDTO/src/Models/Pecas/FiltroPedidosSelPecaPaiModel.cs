/*
 * Filter for a pedidos query on one CodigoEstoque, with identifying fields inherited from
 * IdentificadorBaseAtendimentoModel and four boolean switches that default to false.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Pecas;

public class FiltroPedidosSelPecaPaiModel : IdentificadorBaseAtendimentoModel
{
    public int CodigoEstoque { get; set; }
    public bool ApenasPendentes { get; set; }
    public bool MostrarTodasFiliais { get; set; }
    public bool MostrarPedidosCancelados { get; set; }
    public bool MostrarPecasCanceladas { get; set; }
}
