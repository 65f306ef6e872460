/*
 * Carriers for cancelling e-commerce order items: a full entry with internal keys, a per-item
 * subset of quantity, item and freight values, and the external commerce and fulfillment
 * identifiers.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class EntradaCancelaItemPedidoCommerceModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int ItemEstoque { get; set; }
        public int OrdemException { get; set; }
        /// <summary>
        /// IdPedidoCommerce is text, unlike the numeric internal keys, matching the string
        /// identifiers in DadosCancelaCommerce.
        /// </summary>
        public string IdPedidoCommerce { get; set; }
        public int Sequencia { get; set; }
        public int Quantidade { get; set; }
        public double ValorItens { get; set; }

        public double ValorFrete { get; set; }

    }

    public class DadosItensCancelaCommerce
    {
        public int ItemEstoque { get; set; }
        public int Quantidade { get; set; }

        public double ValorItens { get; set; }

        public double ValorFrete { get; set; }
    }
    public class DadosCancelaCommerce
    {
        public string IdCommerce { get; set; }
        public string IdFulfillment { get; set; }
    }
}
