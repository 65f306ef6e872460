/*
 * Adds ConfirmaExclusao and CodigoOrigem to the base model.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
	public class OfiPecaSolicitadaExcModel : OfiPecaSolicitadaBaseModel
	{
		/// <summary>
		/// The whole value must match, so only S or N pass; null or empty also passes.
		/// </summary>
		[RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
		public string ConfirmaExclusao { get; set; }
        public int CodigoOrigem { get; set; }
    }
}
