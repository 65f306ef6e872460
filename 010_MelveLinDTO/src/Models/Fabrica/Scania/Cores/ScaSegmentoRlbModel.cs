/*
 * Carries the RLB observation text, held to 61 characters by its MaxLength, alongside four
 * NotMapped values that no member of this class reads.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRlbModel
    {
        public string Fixo { get; set; } = "RLB";

		[MaxLength(61), DisplayFormat(DataFormatString = "s")]
		public string Observacao { get; set; } = "";

		[NotMapped] public string NumeroNota { get; set; }
		[NotMapped] public string SerieNota { get; set; }
		[NotMapped] public string TipoTransacao { get; set; }
		[NotMapped] public string Contador { get; set; }
	}
}
