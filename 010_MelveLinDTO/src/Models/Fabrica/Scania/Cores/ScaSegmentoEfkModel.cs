/*
 * Stores the line's first three characters in Fixo and the next 2000, padding included, in
 * MotivoReclamacao. A line shorter than 2003 characters makes Substring throw.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEfkModel
	{
		public string Fixo { get; set; } = "EFK";

		[MaxLength(2000)]
		public string MotivoReclamacao { get; set; }

		public ScaSegmentoEfkModel(string linhaArq)
		{
			Fixo = linhaArq.Substring(0, 3);
			MotivoReclamacao = linhaArq.Substring(3, 2000);
		}
	}
}
