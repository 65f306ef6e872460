/*
 * Describes one RLC item line. Quantity, unit value and the two rates are entered as text in
 * NotMapped properties and read back through computed properties that swap commas for periods.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRlcModel
    {
        public string Fixo { get; set; } = "RLC";
		[MaxLength(4), DisplayFormat(DataFormatString = "n")]
		public string LinhaNota { get; set; } = "";
		[MaxLength(7), DisplayFormat(DataFormatString = "n")]
		public string CodigoMaterial { get; set; } = "";
		/// <summary>
		/// Here the raw property is Quantidade and the converted one is Qtd, the reverse of the RKE
		/// record. Qtd has only a getter, so it cannot be assigned.
		/// </summary>
		[NotMapped] public string Quantidade { get; set; }
		[MaxLength(13), DisplayFormat(DataFormatString = "n")]
		public string Qtd { get { return Quantidade.Replace(",", "."); } }
		[NotMapped] public string ValorUnitario { get; set; }
		[MaxLength(17), DisplayFormat(DataFormatString = "n")]
		public string Valor { get { return ValorUnitario.Replace(",", "."); } }
		[MaxLength(2), DisplayFormat(DataFormatString = "s")]
		public string UnidadeMedida { get; set; } = "";
		/// <summary>
		/// AliquotaICMS and AliquotaIPI start null, so each must be set before ICMS or IPI is read;
		/// otherwise the read throws NullReferenceException.
		/// </summary>
		[NotMapped] public string AliquotaICMS { get; set; }
		[MaxLength(9), DisplayFormat(DataFormatString = "n")]
		public string ICMS { get { return AliquotaICMS.Replace(",", "."); } }
		[NotMapped] public string AliquotaIPI { get; set; }
		[MaxLength(9), DisplayFormat(DataFormatString = "n")]
		public string IPI { get { return AliquotaIPI.Replace(",", "."); } }

		[NotMapped] public string NumeroNota { get; set; }
		[NotMapped] public string SerieNota { get; set; }
		[NotMapped] public string TipoTransacao { get; set; }
		[NotMapped] public string Contador { get; set; }
		[NotMapped] public string TotalItens { get; set; }
	}
}
