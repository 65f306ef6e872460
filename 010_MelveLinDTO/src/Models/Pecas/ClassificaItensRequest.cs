/*
 * Classification request that adds EmpresasRevendas, GruposPecas, ItemEstoque, boolean switches
 * and an optional DataInicial to the inherited Empresa, Revenda and Usuario.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
	public class ClassificaItensRequest : ObterInputsClassificacaoItensRequest
	{
		public string EmpresasRevendas { get; set; }
		public bool ApenasValores { get; set; }
		public bool Reclassificar { get; set; }

		public DateTime? DataInicial { get; set; }

		public string ItemEstoque { get; set; }
		public bool SelecionarGrupo { get; set; }
		public string GruposPecas { get; set; }

	}
}
