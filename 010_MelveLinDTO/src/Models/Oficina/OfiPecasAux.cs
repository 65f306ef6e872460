/*
 * ValUnitario is decimal while the discounts and Quantidade are double, so arithmetic mixing them
 * needs an explicit conversion.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiPecasAux
    {
        [Required()]
        public decimal ValUnitario { get; set; }
        public double? PerDesconto { get; set; }
        public double? ValDesconto { get; set; }

        [Required()]
        public double Quantidade { get; set; }
    }
}
