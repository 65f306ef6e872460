/*
 * Pairs a user key with a nullable enviarCorreioMKT character and the enviaCorreioMKT boolean.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class enviaMKT
    {
        [Required]
        [Key]
        public int usuario { get; set; }
        public char? enviarCorreioMKT { get; set; }
        public bool enviaCorreioMKT { get; set; }
    }
}
