/*
 * Describes one selected invoice line by stock item, order, quantity, service-order entry and a
 * sent flag.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
	public class ItemSelecionadoNotaModel
    {
        public int? ItemEstoque { get; set; }
        public int Ordem { get; set; }
        /// <summary>
        /// A double, so fractional quantities are allowed.
        /// </summary>
        public double Quantidade { get; set; }
        public int? NroLancamentoOs { get; set; }
        public char? Enviado { get; set; }
    }
}
