/*
 * Flat record for one back-order line: item description and code, creation date, back-ordered,
 * fulfilled and requested quantities, order, item total and prices. It has no behaviour, so
 * numbers default to zero and strings to null.
 */
using System;

namespace MelveLin.DTO.Models.Parcerias
{
    /// <summary>
    /// Classe que contém me dados do relatório Back Order Report(BOR).
    /// </summary>
    public class BackOrderReport
    {
        public String ID { get; set; }
        public String DES_ITEM_ESTOQUE { get; set; }
        public String ITEM_ESTOQUE_PUB { get; set; }
        public DateTime DTA_CRIACAO_CUMPAS { get; set; }
        public int QUANTIDADE_BO { get; set; }
        public int QTD_ATENDIDA { get; set; }
        public int QUANTIDADE_PEDIDA { get; set; }
        public double VAL_TOTAL_NOTA_ITEM { get; set; }
        public String PEDIDO { get; set; }
        public double LINHA_FABRICA { get; set; }
        public double PRECO_PUBLICO_ATUAL { get; set; }
    }
}
