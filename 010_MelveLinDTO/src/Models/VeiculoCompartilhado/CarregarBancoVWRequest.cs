/*
 * Request keyed by Empresa and Revenda, with optional Proposta and Negociacao numbers.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class CarregarBancoVWRequest
    {
        /// <summary>
        /// Required rejects only null, so it never fails on a non-nullable int, and an omitted
        /// Empresa or Revenda arrives as 0.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Negociacao { get; set; }
    }
}
