/*
 * Describes one function entry: its number, description, active flag, modules and an optional
 * tratamento character.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils.Geral;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class usuarioFuncoesModels
    {
        [Required]
        public int funcao { get; set; }

        public string des_funcao { get; set; }

        [Required]
        public char ativo { get; set; }

        /// <summary>
        /// modulos is a plain string with no format rule here.
        /// </summary>
        public string modulos { get; set; }

        public char? tratamento { get; set; }
    }
}
