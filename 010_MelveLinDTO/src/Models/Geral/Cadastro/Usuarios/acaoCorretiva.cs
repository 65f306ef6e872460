/*
 * Pairs a user key with a nullable acaoC character and the acaoCor boolean.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class acaoCorretiva
    {
        [Required]
        [Key]
        public int usuario { get; set; }
        public char? acaoC { get; set; }
        public bool acaoCor { get; set; }
    }
}
