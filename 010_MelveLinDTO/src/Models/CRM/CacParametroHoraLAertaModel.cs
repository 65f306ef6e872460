/*
 * Carries two nullable integers, HoraAlertaIni and HoraAlertaFim, with no range or order check
 * between them.
 */
namespace MelveLin.DTO.Models.CRM
{
	public class CacParametroHoraLAertaModel
	{
		public int? HoraAlertaIni { get; set; }
		public int? HoraAlertaFim { get; set; }

    }
}
