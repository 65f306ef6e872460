/*
 * Adds NroNovaSolicitacao, NroNovoLancamento, NovoVlrUnitario and NovoVlrDesconto; none is
 * nullable, so any left unset reads 0.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
	public class OfiPecaSolicitadaTrocarModel : OfiPecaSolicitadaBaseModel
	{
		public int NroNovaSolicitacao { get; set; }
		public int NroNovoLancamento { get; set; }
		public double NovoVlrUnitario { get; set; }
		public double NovoVlrDesconto { get; set; }
	}
}
