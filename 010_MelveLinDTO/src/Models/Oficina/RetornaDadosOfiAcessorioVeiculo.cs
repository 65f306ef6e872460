/*
 * Plain row for one vehicle accessory: its number, a one-character situation code and a
 * description.
 */
namespace MelveLin.DTO.Models.Oficina
{
	public class RetornaDadosOfiAcessorioVeiculo
	{
		public int AcessorioVeiculo { get; set; }
		public char Situacao { get; set; }
		public string DesAcessorio { get; set; }

		public RetornaDadosOfiAcessorioVeiculo()
		{

		}
	}
}
