/*
 * Order item shapes in three layers. The base adds a required Sku to the order key from
 * ForAutoBuscaPedidoBaseModel, the model adds optional price, quantity, total and discount, and
 * the update model keeps both new and original key values. The Estrutura class pairs the two
 * constructor arguments.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;


namespace MelveLin.DTO.Models.Pecas
{
	public class ForAutoBuscaPedidoItemBaseModel : ForAutoBuscaPedidoBaseModel
	{
		/// <summary>
		/// Sku must be non-empty, not only whitespace, and at most 20 characters.
		/// </summary>
		[Required]
		[MaxLength(20)]
		public string Sku { get; set; }
	}

	public class ForAutoBuscaPedidoItemModel : ForAutoBuscaPedidoItemBaseModel
	{
		public decimal? Price { get; set; }
		public decimal? Quantity { get; set; }
		public decimal? TotalPrice { get; set; }
		public decimal? ItemDiscountAmount { get; set; }
	}

	public class ForAutoBuscaPedidoItemUpdateModel : ForAutoBuscaPedidoItemModel
	{
		public int OriginalEmpresa { get; set; }
		public int OriginalRevenda { get; set; }
		public long OriginalOrderId { get; set; }
		public string OriginalSku { get; set; }

		/// <summary>
		/// The Original* fields come from registroOriginal and all other values from registroBase,
		/// and a null argument throws.
		/// </summary>
		public ForAutoBuscaPedidoItemUpdateModel(ForAutoBuscaPedidoItemModel registroBase, ForAutoBuscaPedidoItemBaseModel registroOriginal)
		{
			OriginalEmpresa = registroOriginal.Empresa;
			Empresa = registroBase.Empresa;
			OriginalRevenda = registroOriginal.Revenda;
			Revenda = registroBase.Revenda;
			OriginalOrderId = registroOriginal.OrderId;
			OrderId = registroBase.OrderId;
			OriginalSku = registroOriginal.Sku;
			Sku = registroBase.Sku;

			Price = registroBase.Price;
			Quantity = registroBase.Quantity;
			TotalPrice = registroBase.TotalPrice;
			ItemDiscountAmount = registroBase.ItemDiscountAmount;
		}
	}

	public class ForAutoBuscaPedidoItemEstruturaUpdateModel
	{
		public ForAutoBuscaPedidoItemModel NovosDadosRegistro { get; set; }
		public ForAutoBuscaPedidoItemBaseModel IdentificadorRegistro { get; set; }
	}
}
