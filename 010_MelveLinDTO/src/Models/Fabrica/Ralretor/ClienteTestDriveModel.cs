/*
 * Client data for a test drive: name, FISJUR flag, two document numbers and an optional email.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Ralretor
{
    public class ClienteTestDriveModel
    {
        [Required, MaxLength(70)]
        public string Nome { get; set; }
        [Required]
        public char FISJUR { get; set; }
        /// <summary>
        /// CPF and CGC both carry Required, so each must be non-empty whatever FISJUR holds.
        /// </summary>
        [Required]
        public string CPF { get; set; }
        [Required]
        public string CGC { get; set; }
        public string Email { get; set; }


    }
}
