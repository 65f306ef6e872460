/*
 * Holds an email string and a phone number stored as long.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Ralretor
{
    public class LANRERIAContatoModel
    {
        public string Email { get; set; }
        public long Telefone { get; set; }
    }
}
