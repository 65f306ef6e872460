/*
 * Links one negotiation to a payment record. The base class holds the four Required keys, and the
 * derived class adds the transaction details. Every derived member accepts null, so only the keys
 * are checked for presence.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class VwbDdxNegociacaoLinxpayBaseModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        [MaxLength(10)]
        public string IdNegociacao { get; set; }

        /// <summary>
        /// Under Required and MaxLength(6), an empty string fails and seven characters fail.
        /// </summary>
        [Required]
        [MaxLength(6)]
        public string IdLinxpay { get; set; }
    }

    public class VwbDdxNegociacaoLinxpayModel : VwbDdxNegociacaoLinxpayBaseModel
    {

        [MaxLength(12)]
        public string Nsu { get; set; }

        [MaxLength(10)]
        public string AuthorizationCode { get; set; }

        [MaxLength(10)]
        public string Brand { get; set; }

        public int? Installments { get; set; }

        /// <summary>
        /// Uses decimal? rather than double, so cent amounts are held exactly.
        /// </summary>
        public decimal? Amount { get; set; }

        public DateTime? CreatedAt { get; set; }

        /// <summary>
        /// A null value means no mode was given, which is distinct from '\0'.
        /// </summary>
        public char? ModePay { get; set; }
    }
}
