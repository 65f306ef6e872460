/*
 * Holds one RKE line record. Raw values are entered as text in NotMapped properties, and read-only
 * companions expose them with every comma replaced by a period; those companions carry the
 * MaxLength and DisplayFormat attributes. Fixo defaults to "RKE". The values from TotalItens
 * onward are NotMapped and have no computed counterpart.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRkeModel
    {
        public string Fixo { get; set; } = "RKE";

		[MaxLength(4), DisplayFormat(DataFormatString = "n")]
		public string LinhaNota { get; set; } = "";
		/// <summary>
		/// Qtd has no default, so reading Quantidade before Qtd is set throws
		/// NullReferenceException. The same holds for each raw value and its computed property
		/// below.
		/// </summary>
		[NotMapped] public string Qtd { get; set; }
		/// <summary>
		/// Replace swaps every comma, so "12,5" reads back as "12.5". MaxLength(7) sits on the
		/// converted text, not on Qtd, and nothing in this class trims the value to fit it.
		/// </summary>
		[MaxLength(7), DisplayFormat(DataFormatString = "n")]
		public string Quantidade { get { return Qtd.Replace(",", "."); } }
		[NotMapped] public string ValorUnitario { get; set; }
		[MaxLength(14), DisplayFormat(DataFormatString = "n")]
		public string Unitario { get { return ValorUnitario.Replace(",", "."); } }
		[MaxLength(4), DisplayFormat(DataFormatString = "n")]
		public string Cfop { get; set; } = "";
		[MaxLength(10), DisplayFormat(DataFormatString = "s")]
		public string CodigoMaterial { get; set; } = "";
		[MaxLength(512), DisplayFormat(DataFormatString = "s")]
		public string DescricaoMaterial { get; set; } = "";
		[NotMapped] public string ValorTotalNota { get; set; }
		[MaxLength(14), DisplayFormat(DataFormatString = "n")]
		public string Total { get { return ValorTotalNota.Replace(",", "."); } }
		[NotMapped] public string AliquotaIcms { get; set; }
		[MaxLength(6), DisplayFormat(DataFormatString = "n")]
		public string AliIcms { get { return AliquotaIcms.Replace(",", "."); } }
		[NotMapped] public string BaseIcms { get; set; }
		[MaxLength(14), DisplayFormat(DataFormatString = "n")]
		public string Icms { get { return BaseIcms.Replace(",", "."); } }
		[NotMapped] public string AliquotaIss { get; set; }
		[MaxLength(6), DisplayFormat(DataFormatString = "n")]
		public string AliIss { get { return AliquotaIss.Replace(",", "."); } }
		[NotMapped] public string ValorIcmsSub { get; set; }
		[MaxLength(14), DisplayFormat(DataFormatString = "n")]
		public string IcmsSub { get { return ValorIcmsSub.Replace(",", "."); } }
		[NotMapped] public string BaseIss { get; set; }
		[MaxLength(14), DisplayFormat(DataFormatString = "n")]
		public string Iss { get { return BaseIss.Replace(",", "."); } }
		/// <summary>
		/// TotalItens has no computed counterpart, and no member of this class reads it.
		/// </summary>
		[NotMapped] public string TotalItens { get; set; }

		[NotMapped] public string NumeroNota { get; set; }
		[NotMapped] public string SerieNota { get; set; }
		[NotMapped] public string TipoTransacao { get; set; }
		[NotMapped] public string Contador { get; set; }
		[NotMapped] public string Tipo { get; set; }
	}
}
