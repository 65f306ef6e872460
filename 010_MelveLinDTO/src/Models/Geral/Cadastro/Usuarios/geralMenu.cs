/*
 * Links a user key to a menu number and its description within one empresa and revenda.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class geralMenu
    {
        [Required]
        [Key]
        public int usuario { get; set; }
        public int empresa { get; set; }
        public int revenda { get; set; }
        public int menu { get; set; }
        public string des_menu { get; set; }
    }
}
