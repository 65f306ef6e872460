/*
 * Holds five numbered slots. Each slot pairs a nullable SelPecaCausadora code with its
 * DescPecaCausadora text, and slot N's code and text share the suffix N. A change to one slot must
 * therefore touch both of its properties.
 */
namespace MelveLin.DTO.Models.Oficina
{
	public class DadosPecaCausadoraModel
	{
		public int? SelPecaCausadora1 { get; set; }
		public string? DescPecaCausadora1 { get; set; }
		public int? SelPecaCausadora2 { get; set; }
		public string? DescPecaCausadora2 { get; set; }
		public int? SelPecaCausadora3 { get; set; }
		public string? DescPecaCausadora3 { get; set; }
		public int? SelPecaCausadora4 { get; set; }
		public string? DescPecaCausadora4 { get; set; }
		public int? SelPecaCausadora5 { get; set; }
		public string? DescPecaCausadora5 { get; set; }
	}
}
