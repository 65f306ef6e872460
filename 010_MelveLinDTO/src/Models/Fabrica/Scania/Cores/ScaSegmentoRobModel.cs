/*
 * Holds one ROB record made of identity, address, contact and registration fields as strings, plus
 * two single-character codes and an int for Municipio. A NotMapped date is turned into ddMMyyyy
 * text through Data.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRobModel
    {
        public string Fixo { get; set; } = "ROB";

        /// <summary>
        /// Of the strings before DtaSuframa, only CnpjCpf and Telefone have no default, so they
        /// stay null until set.
        /// </summary>
        [MaxLength(14), DisplayFormat(DataFormatString = "n")]
        public string CnpjCpf { get; set; }
        [MaxLength(2), DisplayFormat(DataFormatString = "s")]
        public string PerfilCliente { get; set; } = "";
		[MaxLength(50), DisplayFormat(DataFormatString = "s")]
		public string Nome { get; set; } = "";
		[MaxLength(55), DisplayFormat(DataFormatString = "s")]
        public string Logradouro { get; set; } = "";
		[MaxLength(55), DisplayFormat(DataFormatString = "s")]
		public string Complemento { get; set; } = "";
		/// <summary>
		/// TipoRegistro and FisJur are chars, so they default to '\0' when not set.
		/// </summary>
		[DisplayFormat(DataFormatString = "s")]
        public char TipoRegistro { get; set; }
        [DisplayFormat(DataFormatString = "s")]
        public char FisJur { get; set; }
        /// <summary>
        /// Municipio is an int, so it defaults to 0 rather than to empty text.
        /// </summary>
        [MaxLength(7), DisplayFormat(DataFormatString = "n")]
        public int Municipio { get; set; }
		[MaxLength(2), DisplayFormat(DataFormatString = "s")]
		public string Uf { get; set; } = "";
		[MaxLength(9), DisplayFormat(DataFormatString = "s")]
		public string Cep { get; set; } = "";
		[MaxLength(9), DisplayFormat(DataFormatString = "n")]
        public string Telefone { get; set; }
        [MaxLength(8), DisplayFormat(DataFormatString = "n")]
		public string Fax { get; set; } = "";
		[MaxLength(40), DisplayFormat(DataFormatString = "s")]
		public string Email { get; set; } = "";
		[MaxLength(20), DisplayFormat(DataFormatString = "s")]
		public string InscricaoEstadual { get; set; } = "";
		[MaxLength(20), DisplayFormat(DataFormatString = "s")]
		public string InscricaoMunicipal { get; set; } = "";
		/// <summary>
		/// Data does not throw: an unset DtaSuframa formats as DateTime.MinValue in ddMMyyyy form.
		/// </summary>
		[NotMapped] public DateTime DtaSuframa { get; set; }
        public string Data { get { return DtaSuframa.ToString("ddMMyyyy"); } }
        [MaxLength(20), DisplayFormat(DataFormatString = "s")]
		public string InscricaoSuframa { get; set; } = "";

		/// <summary>
		/// These four are NotMapped, and no member of this class reads them.
		/// </summary>
		[NotMapped] public string NumeroNota { get; set; }
		[NotMapped] public string SerieNota { get; set; }
		[NotMapped] public string TipoTransacao { get; set; }
		[NotMapped] public string Contador { get; set; }
	}
}
