/*
 * Pairs a user key with an inactivation date, and an unset date defaults to DateTime.MinValue.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class dataInativo
    {
        [Required]
        [Key]
        public int usuario { get; set; }
        public DateTime dataInativacao { get; set; }
    }
}
