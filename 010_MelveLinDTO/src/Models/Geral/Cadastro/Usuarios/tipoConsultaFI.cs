/*
 * Pairs a user key with a nullable tipoConsulta character, whose format is not checked here.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class tipoConsultaFI
    {
        [Required]
        [Key]
        public int usuario { get; set; }

        public char? tipoConsulta { get; set; }
    }
}
