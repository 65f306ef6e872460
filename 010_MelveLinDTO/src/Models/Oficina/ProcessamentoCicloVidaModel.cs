/*
 * Input for lifecycle processing: the selected CiclosVida and Usuarios as plain strings with the
 * required Empresa and Revenda. CancelarContatoModel identifies a contact to cancel by Empresa,
 * Revenda and a long Contato.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ProcessamentoCicloVidaModel
    {
        public string CiclosVida { get; set; }
        public string Usuarios { get; set; }
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
    }

    public class CancelarContatoModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public long Contato { get; set; }
    }
}
