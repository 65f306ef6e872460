using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    /// <summary>
    /// Payment record returned with a lead; only IdBeltaroPay is required, every other field may be
    /// absent.
    /// </summary>
    public class RetornaDdxVWLP
    {
        public decimal? Amounts { get; set; }
        [Required]
        [MaxLength(6)]
        public string IdBeltaroPay { get; set; }
        public DateTime? CreatedAt { get; set; }
        public int? Installments { get; set; }

        /// <summary>
        /// MaxLength limits are checked only when DataAnnotations validation runs on this object.
        /// </summary>
        [MaxLength(12)]
        public string Nsu { get; set; }

        [MaxLength(10)]
        public string AutorizationCode { get; set; }

        [MaxLength(10)]
        public string Brand { get; set; }
        [MaxLength(7)]
        public string DesModePay { get; set; }
    }
}
