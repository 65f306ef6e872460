/*
 * Holds, for each of five categories labelled Ext, Int, Gar, Rev and Pms, an optional due date and
 * an authoriser name; a date that is never set stays null.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
	public class DadosVencimentoOS
	{
		public DateTime? VencimentoOSExt { get; set; }
		public DateTime? VencimentoOSInt { get; set; }
		public DateTime? VencimentoOSGar { get; set; }
		public DateTime? VencimentoOSRev { get; set; }
		public DateTime? VencimentoOSPms { get; set; }
		public string AutorizanteOSExt { get; set; }
		public string AutorizanteOSInt { get; set; }
		public string AutorizanteOSGar { get; set; }
		public string AutorizanteOSRev { get; set; }
		public string AutorizanteOSPms { get; set; }
		
		public DadosVencimentoOS()
		{

		}
	}
}
