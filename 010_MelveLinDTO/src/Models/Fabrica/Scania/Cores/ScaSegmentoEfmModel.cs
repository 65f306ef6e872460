/*
 * Stores the first three characters in Fixo and the next 2000, padding kept, in ObsTecnica. A line
 * under 2003 characters makes Substring throw.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEfmModel
	{
		public string Fixo { get; set; } = "EFM";

		[MaxLength(2000)]
		public string ObsTecnica { get; set; }

		public ScaSegmentoEfmModel(string linhaArq)
		{
			Fixo = linhaArq.Substring(0, 3);
			ObsTecnica = linhaArq.Substring(3, 2000);
		}
	}
}
