/*
 * Pairs a user key with a nullable tipoTelaSolicitacao character and a solicitacao boolean.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class solicitacaoUsuario
    {
        [Required]
        [Key]
        public int usuario { get; set; }

        public char? tipoTelaSolicitacao { get; set; }

        public bool solicitacao { get; set; }
    }
}
