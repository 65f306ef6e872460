/*
 * Stores the first three characters in Fixo and the next 2000, padding kept, in ObsFormulario. A
 * line under 2003 characters makes Substring throw.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEflModel
	{
		public string Fixo { get; set; } = "EFL";

		[MaxLength(2000)]
		public string ObsFormulario { get; set; }

		public ScaSegmentoEflModel(string linhaArq)
		{
			Fixo = linhaArq.Substring(0, 3);
			ObsFormulario = linhaArq.Substring(3,2000);
		}
	}
}
