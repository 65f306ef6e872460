using System.Collections.Generic;

namespace MelveLin.DTO.Requests.Recapagem
{
    /// <summary>
    /// Modelo para montagem da solicitação de pedido no MELVELIN
    /// </summary>
    public class JunPedidoRequest
    {
        /// <summary>
        /// Numero do pedido no DMS
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// Codigo da empresa do DMS
        /// </summary>
        public int idEmpresa { get; set; }

        /// <summary>
        /// Cliente do pedido
        /// </summary>
        public JunClienteRequest cliente { get; set; }

        /// <summary>
        /// Data de emissão do pedido
        /// </summary>
        public string emissao { get; set; }

        /// <summary>
        /// Data estimada para a entrega do pedido
        /// </summary>
        public string entrega { get; set; }

        /// <summary>
        /// Codigo do vendedor do pedido
        /// </summary>
        public int cdVendedor { get; set; }

        /// <summary>
        /// Observação do pedido
        /// </summary>
        public string observacao { get; set; }

        /// <summary>
        /// Itens que pertencem ao pedido
        /// </summary>
        public List<ItensPedido> itensPedido { get; set; }

        /// <summary>
        /// Payment condition; null means none is sent.
        /// </summary>
        public int? cdCondPagto { get; set; }
        /// <summary>
        /// Order status code, passed through as text.
        /// </summary>
        public string stPedido { get; set; }
    }

    /// <summary>
    /// Itens que serão lançados no pedido
    /// </summary>
    public class ItensPedido
    {
        /// <summary>
        /// Item que pertence o pedido
        /// </summary>
        public JunItemRequest item { get; set; }

        /// <summary>
        /// Codigo da movimentacao no estoque
        /// </summary>
        public int idMovimentacao { get; set; }

        /// <summary>
        /// Quantidade solicitada do item
        /// </summary>
        public decimal qtd { get; set; }

        /// <summary>
        /// Valor unitario do item
        /// </summary>
        public decimal vlUnitario { get; set; }

        /// <summary>
        /// Valor total do item
        /// </summary>
        public decimal vlTotal { get; set; }

        /// <summary>
        /// Valor do desconto do item na pedido
        /// </summary>
        public decimal vlDesconto { get; set; }

        /// <summary>
        /// Observações sobre o item
        /// </summary>
        public string observacao { get; set; }
    }
}
