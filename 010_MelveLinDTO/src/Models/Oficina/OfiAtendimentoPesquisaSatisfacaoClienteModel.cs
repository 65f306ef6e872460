/*
 * Holds customer, vehicle and order data for a satisfaction survey on one NroOs. DataAnnotations
 * validate it: numbers are bounded by digit-count ranges and texts by MaxLength. The required
 * strings start as null!, so they fail Required until they are set.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
	public class OfiAtendimentoPesquisaSatisfacaoClienteModel
	{

		/// <summary>
		/// NroOs accepts 0 to 9999999, so 1234567 passes and 10000000 fails.
		/// </summary>
		[Required]
		[Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
		public int NroOs { get; set; }

		[Required]
		[Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
		public long Contato { get; set; }

		[Required]
		public DateTime DtaEmissao { get; set; }

		[Required]
		[Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
		public int Cliente { get; set; }

		/// <summary>
		/// Required rejects null, empty and whitespace-only text, and MaxLength(70) then caps the
		/// length at 70 characters.
		/// </summary>
		[Required]
		[MaxLength(70)]
		public string Nome { get; set; } = null!;

		[Required]
		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int Empresa { get; set; }

		[Required]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Revenda { get; set; }

		/// <summary>
		/// Required never fails on a char, so an unset Fisjur passes as '\0'.
		/// </summary>
		[Required]
		public char Fisjur { get; set; }

		public DateTime? DtaEncerramento { get; set; }

		/// <summary>
		/// Kilometragem is also Required on an int, so a missing value passes as 0.
		/// </summary>
		[Required]
		[Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
		public int Kilometragem { get; set; }

		[MaxLength(14)]
		public string? CpfCgc { get; set; }

		/// <summary>
		/// Each phone is a nullable pair of DddTelefone and Telefone. Both parts are numbers, so
		/// neither keeps leading zeros.
		/// </summary>
		public int? DddTelefone1 { get; set; }

		public long? Telefone1 { get; set; }

		public int? DddTelefone2 { get; set; }

		public long? Telefone2 { get; set; }

		[MaxLength(30)]
		public string? NomeContato { get; set; }

		[MaxLength(50)]
		public string? Municipio { get; set; }

		[MaxLength(2)]
		public string? Uf { get; set; }

		[MaxLength(3002)]
		public string? Rua { get; set; }

		[MaxLength(50)]
		public string? Bairro { get; set; }

		/// <summary>
		/// Cep is an int, so any leading zeros are lost.
		/// </summary>
		public int? Cep { get; set; }

		/// <summary>
		/// Chassi has the same 17-character cap as ConsultaContratoFinalizacaoModel.
		/// </summary>
		[Required]
		[MaxLength(17)]
		public string Chassi { get; set; } = null!;

		[Required]
		[MaxLength(20)]
		public string Modelo { get; set; } = null!;


		/// <summary>
		/// AnoModelo accepts 0 to 9999, so a four-digit year such as 2023 passes.
		/// </summary>
		[Required]
		[Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
		public int AnoModelo { get; set; }

		[MaxLength(7)]
		public string? Placa { get; set; }

		[Required]
		[MaxLength(40)]
		public string NomeMarca { get; set; } = null!;
		public char? TipoServicoOs { get; set; }
	}
}
