/*
 * Keys and user for closing one order; Required cannot fail on these value types, so zero values
 * pass, and PerguntaConfirmarFechamentoOs is optional.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class FecharOsRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        [Required]
        public long Contato { get; set; }
        [Required]
        public int NroOs { get; set; }
        public string PerguntaConfirmarFechamentoOs { get; set; }
    }
}
