/*
 * Groups the three parts of one summary: per-order rows, per-part rows and the yearly totals. The
 * constructor starts both lists empty and creates the yearly totals already holding their twelve
 * months and 53 weeks.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
	public class OfiOrdemServicoIapoResumoModel
	{
		public OfiOrdemServicoIapoResumoModel() 
		{
			ResumoOs = new List<OfiOrdemServicoIapoResumoOsModel>();
			ResumoPecas = new List<OfiOrdemServicoIapoResumoPecasModel>();
			ResumoGeral = new OfiOrdemServicoIapoResumoGeralModel();
		}

		public List<OfiOrdemServicoIapoResumoOsModel>? ResumoOs { get; set; }

		public List<OfiOrdemServicoIapoResumoPecasModel>? ResumoPecas { get; set; }

		public OfiOrdemServicoIapoResumoGeralModel? ResumoGeral { get; set; }
	}
}
