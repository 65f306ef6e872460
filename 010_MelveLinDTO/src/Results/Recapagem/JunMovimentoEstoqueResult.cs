/*
 * Describes a stock movement with its nested item. Date, operation type and cancellation status
 * are strings, quantity and value are decimals, and the document number is a long.
 */
namespace MelveLin.DTO.Results.Recapagem
{
    public class JunMovimentoEstoqueResult
    {
        public int id { get; set; }
        public int cdEmpresa { get; set; }
        public JunItemResult item { get; set; }
        /// <summary>
        /// The date is a string, so its format is whatever the producer sends; no parsing happens
        /// here.
        /// </summary>
        public string data { get; set; }
        public string tpOperacao { get; set; }
        public decimal qtd { get; set; }
        public decimal valor { get; set; }
        public long documento { get; set; }
        public string observacao { get; set; }
        public string cdMovtoEstoqueApollo { get; set; }
        public string stCancelamento { get; set; }
    }
}
