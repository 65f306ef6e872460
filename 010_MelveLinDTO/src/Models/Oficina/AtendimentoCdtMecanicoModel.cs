/*
 * Pairs a vehicle Chassi with a ModeloServico, and both may be null.
 */
namespace MelveLin.DTO.Models.Oficina
{
	public class AtendimentoCdtMecanicoModel
	{
		public string? Chassi { get; set; }
		public string? ModeloServico { get; set; }
	}
}
