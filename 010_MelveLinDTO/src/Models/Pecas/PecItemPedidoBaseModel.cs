/*
 * Key of an order item: company, resale, order code and stock item, each mapped to its database
 * column and range-checked. PecItemPedidoModel extends it, and PecItemPedidoUpdateModel reads only
 * these four fields from the original record.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemPedidoBaseModel
    {
		[Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

		[Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

		[Required]
        [MaxLength(7)]
        [Column("PEDIDO")]
        public string Pedido { get; set; }

		[Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
	}
}
