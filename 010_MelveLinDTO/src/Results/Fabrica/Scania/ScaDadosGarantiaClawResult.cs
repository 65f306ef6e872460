/*
 * Carries one record whose field limits are declared through DataAnnotations. MaxLength limits
 * strings, Range limits integers with Portuguese messages giving the allowed digit count, and most
 * fields are Required. The limits take effect only when DataAnnotations validation runs on the
 * instance.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaClawResult
	{
		[MaxLength(7)]
		public string? Chassi { get; set; }
		/// <summary>
		/// Range(0, 99999) allows at most five digits and no negatives. Both 100000 and -1 fail
		/// with the attached message, while 99999 passes. On a non-nullable int, Required cannot
		/// fail because the value is never null, so Range does the real check.
		/// </summary>
		[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
		[Required]
		public int NroSolicitacao { get; set; }
		[MaxLength(10)]
		[Required]
		public string NroRr { get; set; }
        /// <summary>
        /// DtaInclusao, DtaInicio and DtaEncerramento carry no validation attributes.
        /// </summary>
        public DateTime DtaInclusao { get; set; }
		[Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
		[Required]
		public int Categoria { get; set; }
		[Required]
		[MaxLength(20)]
		public string ItemEstoquePub { get; set; }
		public double? QtdPeca { get; set; }
	    [Required]
		[MaxLength(15)]
		public string MaoDeObra { get; set; }
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		[Required]
        public int CategoriaServico { get; set; }
        public double? QtdServico { get; set; }
		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		[Required]
		public int Empresa { get; set; }
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		[Required]
		public int Revenda { get; set; }
		[MaxLength(20)]
		public string? NumeroDn { get; set; }
		[Required]
		[MaxLength(40)]
		public string NomeMecanico { get; set; }
        public int? Km { get; set; }
		/// <summary>
		/// DtaEmissao is a non-nullable DateTime, so Required is always met; an unset value reads
		/// DateTime.MinValue.
		/// </summary>
		[Required]
		public DateTime DtaEmissao { get; set; }
		[Required]
		[MaxLength(50)]
		public string NomeVendedor { get; set; }
        public DateTime DtaInicio { get; set; }
        public DateTime DtaEncerramento { get; set; }
		[Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
		[Required]
        public int NroOs { get; set; }
    }
}
