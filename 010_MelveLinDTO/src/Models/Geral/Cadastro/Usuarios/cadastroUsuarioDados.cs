/*
 * Pairs a user key with an optional CPF, an admission date and an optional codigoFuncional.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class cadastroUsuarioDados
    {
        [Required]
        [Key]
        public int usuario { get; set; }
        public long? CPF { get; set; }
        /// <summary>
        /// This is not nullable, so an unset value stays DateTime.MinValue.
        /// </summary>
        public DateTime dataAdmissao { get; set; }
        public int? codigoFuncional { get; set; }
    }
}
