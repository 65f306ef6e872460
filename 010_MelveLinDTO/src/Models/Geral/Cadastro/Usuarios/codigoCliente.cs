/*
 * Pairs a user key with an optional client code, where null means none was supplied.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class codigoCliente
    {
        [Required]
        [Key]
        public int usuario { get; set; }
        public int? cliente { get; set; }
    }
}
