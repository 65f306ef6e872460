/*
 * Permission data: a permission row checked by DataAnnotations, and a request that pairs a user id
 * with a Permissoes string.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class RetornaPermissoesUsuario
    {
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int Funcao { get; set; }

        [MaxLength(100)]
        public string DesFuncao { get; set; }

        /// <summary>
        /// [Required] on a char passes even when the field is unset, because an unset char is '\0',
        /// not null.
        /// </summary>
        [Required]
        public char PossuiFuncao { get; set; }


    }



    public class RetornaPermissoesUsuarioRequest
    {
        public int Usuario { get; set; }
        public string Permissoes { get; set; }
    }


}
