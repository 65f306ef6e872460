/*
 * Identifies an order by Empresa, Pedido and Modelo and carries all the selected optionals
 * together as one OpcionaisSelecionados string.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class AlteraOpcionaisPedidoRequest
    {
        public int Empresa { get; set; }
        public int Pedido { get; set; }
        public string Modelo { get; set; }
        public string OpcionaisSelecionados { get; set; }
    }
}
