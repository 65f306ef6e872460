/*
 * Pairs a user key with an optional precoDefault string, which has no format check here.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class precoDefaultAtendimentoBalcao
    {
        [Required]
        [Key]
        public int usuario { get; set; }
        public string? precoDefault { get; set; }
    }
}
