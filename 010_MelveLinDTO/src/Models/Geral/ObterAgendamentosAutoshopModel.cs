/*
 * Request for the schedules of one menu; the constructor sets Menu.
 */
namespace MelveLin.DTO.Models.Geral
{
	public class ObterAgendamentosAutoshopModel
	{
		public int Menu { get; set; }

		public ObterAgendamentosAutoshopModel(int menu)
		{
			Menu = menu;
		}
	}
}
