/*
 * Stores the AppId and AppSecret credentials for an Empresa and Revenda, with Empresa marked as
 * the key.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Authentication
{
    public class AuthenticationModel
    {
        [Key]
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string AppId { get; set; }
        public string AppSecret { get; set; }
    }
}
