/*
 * Groups the Revenda, Cliente, Pedido, Veiculo and Lgpd parts of one sales order with a
 * GerarPrazoEntrega flag that defaults to false.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class PedidoDeVendaModel
{
    /// <summary>
    /// Creates every part up front, so callers can set nested properties such as Pedido fields
    /// without null checks. A setter can still replace a part with null.
    /// </summary>
    public PedidoDeVendaModel()
    {
        Revenda = new PedidoDeVendaRevendaModel();
        Cliente = new PedidoDeVendaClienteModel();
        Pedido = new PedidoVendaPedidoModel();
        Veiculo = new PedidoVendaVeiculoModel();
        Lgpd = new VeiculoCompartilhado.PropFatClienteLGPDModel();
    }

    public PedidoDeVendaRevendaModel Revenda{ get; set; }
    public PedidoDeVendaClienteModel Cliente { get; set; }
    public PedidoVendaPedidoModel Pedido { get; set; }
    public PedidoVendaVeiculoModel Veiculo { get; set; }
    /// <summary>
    /// The type of this part comes from the sibling VeiculoCompartilhado namespace.
    /// </summary>
    public VeiculoCompartilhado.PropFatClienteLGPDModel Lgpd { get; set; }
    public bool GerarPrazoEntrega { get; set; }
}
