/*
 * Holds AdicionalServico, up to 8 characters, and DetalhamentoEngenharia, up to 3; null passes
 * MaxLength.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class DetalhamentoEAdicional
    {
        [MaxLength(8)]
        public string AdicionalServico { get; set; }
        [MaxLength(3)]
        public string DetalhamentoEngenharia { get; set; }
    }
}
