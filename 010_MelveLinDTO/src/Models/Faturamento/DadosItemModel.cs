/*
 * Describes an item's order code, issue date, lost quantity, branch and optional manufacturer
 * order code, with length and range limits.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
	public class DadosItemModel
	{
        [Required]
        [MaxLength(7)]
		public string Pedido { get; set; }

		public DateTime? DtaEmissao { get; set; }

        /// <summary>
        /// Accepts 0 to 99,999; for example 100000 fails with the five-digit message.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int QtdePerdida { get; set; }

        /// <summary>
        /// Limited to 0 through 99, so a three-digit branch such as 100 is rejected.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [MaxLength(20)]
        public string PedidoMontadora { get; set; }
    }
}
