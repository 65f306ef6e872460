/*
 * Builds an empty yearly summary that already holds one entry per month and one per week, so
 * callers can fill in totals by position instead of adding entries. The constructor creates twelve
 * month entries in calendar order and week entries numbered from 1 up to totalSemanasAno. All
 * decimal totals and percentages start at zero.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
	public class OfiOrdemServicoIapoResumoGeralModel
	{
		/// <summary>
		/// This is the inclusive upper bound of the week loop, so the list ends with week 53.
		/// </summary>
		private int totalSemanasAno = 53;

		public OfiOrdemServicoIapoResumoGeralModel() 
		{
			// Month n sits at index n - 1; for example, "Marco" is at index 2.
			Meses = new List<OfiOrdemServicoIapoResumoGeralMesModel>() { 
				new OfiOrdemServicoIapoResumoGeralMesModel("Janeiro"),
				new OfiOrdemServicoIapoResumoGeralMesModel("Fevereiro"),
				new OfiOrdemServicoIapoResumoGeralMesModel("Marco"),
				new OfiOrdemServicoIapoResumoGeralMesModel("Abril"),
				new OfiOrdemServicoIapoResumoGeralMesModel("Maio"),
				new OfiOrdemServicoIapoResumoGeralMesModel("Junho"),
				new OfiOrdemServicoIapoResumoGeralMesModel("Julho"),
				new OfiOrdemServicoIapoResumoGeralMesModel("Agosto"),
				new OfiOrdemServicoIapoResumoGeralMesModel("Setembro"),
				new OfiOrdemServicoIapoResumoGeralMesModel("Outubro"),
				new OfiOrdemServicoIapoResumoGeralMesModel("Novembro"),
				new OfiOrdemServicoIapoResumoGeralMesModel("Dezembro")
			};

			Semanas = new List<OfiOrdemServicoIapoResumoGeralSemanaModel>();
			// Starting at 1 rather than 0 makes each Semana value equal its list index plus one.
			for (var c = 1; c <= totalSemanasAno; c++)
			{
				Semanas.Add(new OfiOrdemServicoIapoResumoGeralSemanaModel(c));
			}
		}

		/// <summary>
		/// Both lists are declared nullable, but the constructor always assigns them.
		/// </summary>
		public List<OfiOrdemServicoIapoResumoGeralMesModel>? Meses { get; set; }
		public List<OfiOrdemServicoIapoResumoGeralSemanaModel>? Semanas { get; set; }
	}
	
	public class OfiOrdemServicoIapoResumoGeralMesModel
	{
		public OfiOrdemServicoIapoResumoGeralMesModel(string mes)
		{
			Mes = mes;
		}

		public string? Mes { get; set; }
		public decimal TotalOsRegistradas { get; set; }
		public decimal TotalOsAtendidas { get; set; }
		public decimal TotalItensSolicitados { get; set; }
		public decimal TotalItensDisponiveis { get; set; }
		public decimal TotalCurva { get; set; }
		public decimal PercOsAtendidas { get; set; }
		public decimal PercOsDisponiveis { get; set; }
		public decimal PercCurvaAFaltantes { get; set; }
	}

	public class OfiOrdemServicoIapoResumoGeralSemanaModel
	{
		public OfiOrdemServicoIapoResumoGeralSemanaModel(int semana)
		{
			Semana = semana;
		}

		public int Semana { get; set; }
		public decimal TotalOSRequisitadas { get; set; }
		public decimal TotalOsAtendidas { get; set; }
		public decimal TotalSeparacaoAntecipadas { get; set; }
	}
}
