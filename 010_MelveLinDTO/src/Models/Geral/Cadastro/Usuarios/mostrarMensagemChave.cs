/*
 * Pairs a user key with the mostrarMsgChave character, the mostraMsgChave boolean and an optional
 * tempoMaximo.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class mostrarMensagemChave
    {
        [Required]
        [Key]
        public int usuario { get; set; }
        public char? mostrarMsgChave { get; set; }
        public bool mostraMsgChave { get; set; }
        public int? tempoMaximo { get; set; }
    }
}
