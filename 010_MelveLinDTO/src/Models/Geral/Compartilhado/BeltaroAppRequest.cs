/*
 * Carries the company, Revenda and user codes plus a BeltaroAppEnum application, each marked
 * Required for validation.
 */
using MelveLin.Utils.Enums;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class BeltaroAppRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        [Required]
        public BeltaroAppEnum Aplicacao { get; set; }
    }
}
