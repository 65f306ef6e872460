/*
 * Describes an order with its customer, issue and delivery dates held as strings, a seller, an
 * optional payment condition and a list of ItensPedido lines.
 */
namespace MelveLin.DTO.Results.Recapagem
{
    public class JunPedidoResult
    {
        public int id { get; set; }
        public int idEmpresa { get; set; }
        public JunClienteResult cliente { get; set; }
        public string emissao { get; set; }
        public string entrega { get; set; }
        public int cdVendedor { get; set; }
        public string observacao { get; set; }
        /// <summary>
        /// Has no initializer, so it is null until assigned.
        /// </summary>
        public List<ItensPedido> itensPedido { get; set; }
        /// <summary>
        /// Nullable, so an order can have no payment condition code.
        /// </summary>
        public int? cdCondPagto { get; set; }
        public string stPedido { get; set; }
    }

    public class ItensPedido
    {
        public JunItemResult item { get; set; }
        public int idMovimentacao { get; set; }
        public decimal qtd { get; set; }
        public decimal vlUnitario { get; set; }
        /// <summary>
        /// vlTotal is stored as given and is not derived from qtd, vlUnitario or vlDesconto.
        /// </summary>
        public decimal vlTotal { get; set; }
        public decimal vlDesconto { get; set; }
        public string observacao { get; set; }
    }
}
