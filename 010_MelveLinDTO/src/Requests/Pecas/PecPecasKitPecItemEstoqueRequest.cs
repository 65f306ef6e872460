/*
 * Carries one stock item in a Kit with its quantity, unit value, discount and an optional
 * coefficient.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Pecas
{
	public class PecPecasKitPecItemEstoqueRequest
	{
		public int Empresa {  get; set; }
		public int Kit { get; set; } 
		public int ItemEstoque { get; set; }
		public decimal Quantidade { get; set; }
		public decimal ValUnitario { get; set; }
		public string? ItemEstoquePub { get; set; }
		public string? DesItemEstoque { get; set; }
		/// <summary>
		/// This is the Newtonsoft attribute, so these three prices are skipped only when
		/// Newtonsoft.Json reads or writes the type.
		/// </summary>
		[JsonIgnore]
		public decimal PrecoPublicoAtual { get; set; }
		[JsonIgnore]
		public decimal PrecoGarantia { get; set; }
		[JsonIgnore]
		public decimal PrecoMarkup { get; set; }
		public decimal PerDesconto { get; set; }
		public double? Coeficiente { get; set; }
	}
}
