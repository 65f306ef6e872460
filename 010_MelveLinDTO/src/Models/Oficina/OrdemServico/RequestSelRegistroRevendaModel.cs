/*
 * Empresa accepts 0 through 999999 and Usuario 0 through 99999. Usuario 100000 fails with the
 * five-digit message. Selecionados is a free string.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class RequestSelRegistroRevendaModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Usuario { get; set; }
        public string? Selecionados { get; set; }
    }    
}
