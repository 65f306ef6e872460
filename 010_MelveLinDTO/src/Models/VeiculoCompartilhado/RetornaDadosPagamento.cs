/*
 * One outgoing payment line: number, description, identification, amount, due date and condition,
 * checked by DataAnnotations.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RetornaDadosPagamento
    {
        /// <summary>
        /// NumeroPagamento accepts 0 through 99999 inclusive, and 100000 fails with the five-digit
        /// message.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NumeroPagamento { get; set; }
        [MaxLength(40)]
        public string DesPagamento { get; set; }
        [Required]
        [MaxLength(10)]
        public string Identificacao { get; set; }
        /// <summary>
        /// Required on a non-nullable decimal never fails, so an amount of 0 passes.
        /// </summary>
        [Required]
        public decimal ValPagamento { get; set; }
        public DateTime? DtaVencimento { get; set; }
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Condicao { get; set; }
    }
}
