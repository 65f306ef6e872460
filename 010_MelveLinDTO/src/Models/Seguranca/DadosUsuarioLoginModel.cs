/*
 * Login request body; username and password carry [Required], so DataAnnotations validation fails
 * when either is null, empty or whitespace.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Seguranca
{
    public class DadosUsuarioLoginModel
    {
        public string grant_type { get; set; }
        [Required]
        public string username { get; set; }
        [Required]
        public string password { get; set; }
        public string cnpjEmpresa { get; set; }
    }
}
