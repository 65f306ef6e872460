/*
 * Pairs a user key with an empresa number and a revenda number.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class CadastroUsuarioRevendaPadrao
    {
        [Required]
        [Key]
        public int usuario { get; set; }

        public int empresa { get; set; }

        public int revenda { get; set; }
    }
}
