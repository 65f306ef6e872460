/*
 * One order line as read back with its status and quantities. The back-order, served and
 * outgoing-invoice values are nullable, so "absent" stays distinct from zero.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class CumpasOrderIten
    {
        public string TIPO_PEDIDO { get; set; }
        public int SEQUENCIA { get; set; }
        public string SITUACAO_ITEM { get; set; }
        public int QTD_SELECAO { get; set; }
        public DateTime DTA_ENTREGA { get; set; }
        public double PRECO_PUBLICO_ATUAL { get; set; }
        /// <summary>
        /// Null here means no value was recorded. Callers must not treat it as zero.
        /// </summary>
        public int? QUANTIDADE_BO { get; set; }
        public int QUANTIDADE_PEDIDA { get; set; }
        public int? QTD_ATENDIDA { get; set; }
        public int? NUMERO_NOTA_SAIDA { get; set; }
        public int ITEM_ESTOQUE_TORLALOR { get; set; }
        public string ITEM_ESTOQUE_PUB { get; set; }
    }
}
