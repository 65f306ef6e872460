/*
 * Holds input for a frequency-model simulation of one stock item. Company, revenda and item are
 * marked Required, followed by twelve monthly values and three scores. Unlike in
 * ModeloConsumoModel, the months carry no Range, so values above 99 pass validation here.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class SimulacaoModeloFrequenciaRequest
    {
		[Required]
		public int Empresa { get; set; }

		[Required]
		public int Revenda { get; set; }

		[Required]
		public int ItemEstoque { get; set; }

		public int Mes01 { get; set; }
		public int Mes02 { get; set; }
		public int Mes03 { get; set; }
		public int Mes04 { get; set; }
		public int Mes05 { get; set; }
		public int Mes06 { get; set; }
		public int Mes07 { get; set; }
		public int Mes08 { get; set; }
		public int Mes09 { get; set; }
		public int Mes10 { get; set; }
		public int Mes11 { get; set; }
		public int Mes12 { get; set; }

		public int ValPontuacaoA { get; set; }
		public int ValPontuacaoB { get; set; }
		public int ValPontuacaoC { get; set; }
	}
}
