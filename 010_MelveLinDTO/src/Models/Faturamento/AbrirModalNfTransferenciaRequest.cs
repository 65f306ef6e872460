/*
 * Identifies company, branch and user for opening a transfer-invoice dialog, with optional
 * transaction type, a nullable char flag and nullable return branch and customer.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
	public class AbrirModalNfTransferenciaRequest
	{
        /// <summary>
        /// On a non-nullable int, Required can never fail, because the property always holds a
        /// value; 0 is accepted.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        public string TipoTransacao { get; set; }
        public char? CkbNfRefNotaCancel { get; set; }
        public int? RevendaDevol { get; set; }
        public int? ClienteDevol { get; set; }
    }
}
