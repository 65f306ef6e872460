/*
 * Holds the RMA record as plain settable strings, with no computed or NotMapped members. Only
 * Fixo, which defaults to "RMA", and Concessionaria, which defaults to empty, start non-null.
 * Every other property is null until set, and MaxLength only records each limit without trimming
 * the value.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRmaModel
    {
        public string Fixo { get; set; } = "RMA";

		[MaxLength(5), DisplayFormat(DataFormatString = "n")]
		public string Concessionaria { get; set; } = "";
		[MaxLength(20), DisplayFormat(DataFormatString = "n")]
		public string CnpjCpf { get; set; }
		[MaxLength(1)]
		public string TipoPessoa { get; set; }
		[MaxLength(37)]
		public string RazaoSocial { get; set; }
		[MaxLength(20)]
		public string NomeClienteResumido { get; set; }
		[MaxLength(1)]
		public string TipoCliente { get; set; }
		[MaxLength(1)]
		public string OficinaPropria { get; set; }
		[MaxLength(15)]
		public string Telefone { get; set; }
		[MaxLength(15)]
		public string Fax { get; set; }
		[MaxLength(40)]
		public string Email { get; set; }
		[MaxLength(1)]
		public string TipoRegistro { get; set; }
		[MaxLength(15)]
		public string InscricaoEstadual { get; set; }
	}
}
