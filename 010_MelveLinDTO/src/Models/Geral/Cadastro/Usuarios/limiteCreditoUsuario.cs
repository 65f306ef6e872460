/*
 * Pairs a user key with an optional whole-number credit limit, where null means unset.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class limiteCreditoUsuario
    {
        [Required]
        [Key]
        public int usuario { get; set; }
        public int? limiteCredito { get; set; }
    }
}
